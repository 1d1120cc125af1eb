/*
 * Tests SuperSDK.Instance by setting static fields on Application, UnityPlayer and ADManager, then
 * reading back which callbacks fired or what reached the console. Each test starts on Android
 * after one Init call. Dispose then puts the platform back to the editor and resets the activity
 * and the ADManager flags. Output captures console text by swapping Console.Out for a
 * StringWriter. Because all of this is static state, tests must not run in parallel.
 */
using System;
using System.IO;
using BrireVio;
using com.brirevio.ad;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// The instance, Application.platform, the stand-in's settings and the console are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrireVio.Tests
{
    public class SuperSDKTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so this runs before each one. Init
        /// gets null callbacks, so its outcome goes unobserved.
        /// </summary>
        public SuperSDKTests()
        {
            Application.platform = RuntimePlatform.Android;
            SuperSDK.Instance.Init(null, null);
        }

        public void Dispose()
        {
            Application.platform        = RuntimePlatform.LinuxEditor;
            // Init needs a non-null activity to succeed. InitReachesSuccessOrTheThrownMessage sets
            // it to null, so this restores it for later tests.
            UnityPlayer.currentActivity = new object();
            ADManager.paid              = false;
            ADManager.lostPayIndex      = null;
            ADManager.noVideo           = false;
        }

        /// <summary>
        /// The old writer is put back in finally, so an action that throws cannot leave later
        /// output going into this StringWriter. The exception still propagates.
        /// </summary>
        private static string Output(Action action)
        {
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return writer.ToString();
        }

        [Fact]
        public void InstanceIsOneBridgeUntilAnotherAwakes()
        {
            Assert.Same(SuperSDK.Instance, SuperSDK.Instance);

            SuperSDK added = null;
            // Adding a new SuperSDK component replaces the shared instance, and every later test
            // uses that component. The only thing it prints is the version line.
            var log = Output(() => added = new GameObject("Scene").AddComponent<SuperSDK>());

            Assert.Equal("SuperSDK version:v2.1.0", log.Trim());
            Assert.Same(added, SuperSDK.Instance);
        }

        [Fact]
        public void OffAndroidEveryCallOnlyLogsItsInvokeLine()
        {
            // The platform is changed after the constructor's Init, so only the ten calls below
            // run off Android.
            Application.platform = RuntimePlatform.LinuxEditor;
            var sdk = SuperSDK.Instance;
            var fired = false;

            var log = Output(() =>
            {
                sdk.Init((adStrategy, supportMoreGames) => fired = true, errorMsg => fired = true);
                sdk.ShowToast("Hello");
                sdk.Pay(3, payIndex => fired = true, errorMsg => fired = true);
                sdk.OrderQuery(lostPayIndex => fired = true);
                sdk.ShowVideo(() => fired = true, () => fired = true);
                sdk.ShowInterstitial();
                sdk.ShowBanner();
                sdk.MoreGames();
                sdk.PrivacyPolicy();
                sdk.Exit();
            });

            // Off Android, none of the callbacks fire, success or error.
            Assert.False(fired);
            // TrimEntries removes a trailing "\r", and RemoveEmptyEntries drops the final blank
            // piece. That leaves ten lines, one per call.
            var lines = log.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            Assert.Equal(10, lines.Length);
            Assert.All(lines, line => Assert.StartsWith("Invoke ", line));
        }

        [Fact]
        public void InitReachesSuccessOrTheThrownMessage()
        {
            (int, bool)? success = null;
            string fail = null;
            SuperSDK.Instance.Init((adStrategy, supportMoreGames) => success = (adStrategy, supportMoreGames),
                                   errorMsg => fail = errorMsg);
            // A successful Init passes the values of ADManager.adStrategy and
            // ADManager.supportMoreGames straight to the success callback.
            Assert.Equal((ADManager.adStrategy, ADManager.supportMoreGames), success);
            Assert.Null(fail);

            success = null;
            // With no activity, Init reports failure through the error callback, and the success
            // callback stays unset.
            UnityPlayer.currentActivity = null;
            SuperSDK.Instance.Init((adStrategy, supportMoreGames) => success = (adStrategy, supportMoreGames),
                                   errorMsg => fail = errorMsg);
            Assert.Null(success);
            Assert.Equal("init: activity is null", fail);
        }

        [Fact]
        public void ShowToastReachesToast()
        {
            Assert.Contains("ADManager.toast: Hello", Output(() => SuperSDK.Instance.ShowToast("Hello")));
        }

        [Fact]
        public void PayFailsUnpaidAndSucceedsPaid()
        {
            int? paidIndex = null;
            string fail = null;
            SuperSDK.Instance.Pay(3, payIndex => paidIndex = payIndex, errorMsg => fail = errorMsg);
            Assert.Null(paidIndex);
            // ADManager.paid starts false, so Pay fails. The message only has to include the
            // requested index, here 3.
            Assert.Contains("3", fail);

            fail = null;
            ADManager.paid = true;
            SuperSDK.Instance.Pay(4, payIndex => paidIndex = payIndex, errorMsg => fail = errorMsg);
            Assert.Equal(4, paidIndex);
            Assert.Null(fail);
        }

        [Fact]
        public void OrderQueryHandsOnALostPayIndexAndOnlyLogsTheRest()
        {
            int? lost = null;
            // With no lost index set, OrderQuery only logs "Query failed" and never calls the
            // callback.
            Assert.Contains("Query failed", Output(() => SuperSDK.Instance.OrderQuery(payIndex => lost = payIndex)));
            Assert.Null(lost);

            ADManager.lostPayIndex = 5;
            SuperSDK.Instance.OrderQuery(payIndex => lost = payIndex);
            Assert.Equal(5, lost);
            // With a lost index but a null callback, the SDK logs a message rather than calling
            // anything.
            Assert.Contains("Didn't find onQueryDone action", Output(() => SuperSDK.Instance.OrderQuery(null)));
        }

        [Fact]
        public void ShowVideoRewardsOrFailsWithNoAd()
        {
            var result = "";
            // The first call has noVideo false and rewards. The second has noVideo true and fails.
            // The result string records that order.
            SuperSDK.Instance.ShowVideo(() => result += "success ", () => result += "fail ");
            ADManager.noVideo = true;
            SuperSDK.Instance.ShowVideo(() => result += "success ", () => result += "fail ");
            Assert.Equal("success fail ", result);
        }

        [Fact]
        public void DisplayCallsReachTheirNativeMethods()
        {
            var log = Output(() =>
            {
                SuperSDK.Instance.ShowInterstitial();
                SuperSDK.Instance.ShowBanner();
                SuperSDK.Instance.MoreGames();
                SuperSDK.Instance.Exit();
                SuperSDK.Instance.PrivacyPolicy();
            });
            // The native names differ from the SDK method names: ShowInterstitial maps to instl,
            // and Exit maps to onExit. The trailing "\n" requires each name to end its logged
            // line.
            foreach (var method in new[] { "instl", "banner", "moreGames", "onExit", "privacyPolicy" })
                Assert.Contains("ADManager." + method + "\n", log);
        }
    }
}
