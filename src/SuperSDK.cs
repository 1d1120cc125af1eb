/*
 * Connects a Unity game to an Android-side Java manager object for initialization, toasts,
 * payments, order queries, ads, more-games and a privacy page. SuperSDK is a singleton that
 * survives scene loads. Init looks up the current Unity activity and the Java manager and stores
 * both, and each later Android call reuses them, so Init must run first. Calls that return a
 * result wrap the caller's C# delegates in an AndroidJavaProxy subclass, which the Java side calls
 * back by method name. On any other platform each public method only writes a log line and never
 * invokes the supplied callbacks.
 */
using System;
using UnityEngine;

namespace BrireVio
{
    /// <summary>
    /// Proxy for the init result. Unity routes calls on the named Java interface to the same-named
    /// methods here, so onSuccess and onFail must keep those names and parameter types even though
    /// no C# code calls them.
    /// </summary>
    internal class InitListener : AndroidJavaProxy
    {
        private Action<int, bool> onInitSuccess;
        private Action<string> onInitFail;

        public InitListener(Action<int, bool> onInitSuccess, Action<string> onInitFail) : base(
            "com.brirevio.ad.listener.InitListener")
        {
            this.onInitSuccess = onInitSuccess;
            this.onInitFail    = onInitFail;
        }

        /// <summary>
        /// Passes both values unchanged to the caller, and skips the call after logging if
        /// onInitSuccess is null.
        /// </summary>
        void onSuccess(int adStrategy, bool isSupportMoreGames)
        {
            Debug.Log("Init success! displayStatus=" + adStrategy + ", supportMoreGames=" + isSupportMoreGames,
                      SuperSDK.Instance);

            onInitSuccess?.Invoke(adStrategy, isSupportMoreGames);
        }

        void onFail(string errorMsg)
        {
            Debug.LogError("Init fail! errorMsg=" + errorMsg, SuperSDK.Instance);

            onInitFail?.Invoke(errorMsg);
        }
    }


    /// <summary>
    /// Carries one pay request's callbacks. Pay creates a new instance for each request, so each
    /// result reaches the delegates passed with that request.
    /// </summary>
    public class PayListener : AndroidJavaProxy
    {
        private Action<int> onPaySuccess;
        private Action<string> onPayFail;

        public PayListener(Action<int> onPaySuccess, Action<string> onPayFail) : base(
            "com.brirevio.ad.listener.PayListener")
        {
            this.onPaySuccess = onPaySuccess;
            this.onPayFail    = onPayFail;
        }

        void onSuccess(int payIndex)
        {
            Debug.Log("Pay success! payIndex=" + payIndex, SuperSDK.Instance);

            onPaySuccess?.Invoke(payIndex);
        }


        void onFail(string errorMsg)
        {
            Debug.LogError("Pay fail! errorMsg=" + errorMsg, SuperSDK.Instance);

            onPayFail?.Invoke(errorMsg);
        }
    }


    public class QueryListener : AndroidJavaProxy
    {
        private Action<int> onQueryDone;

        public QueryListener(Action<int> onQueryDone) : base("com.brirevio.ad.listener.QueryListener")
        {
            this.onQueryDone = onQueryDone;
        }

        /// <summary>
        /// Unlike the other listeners, this one logs a missing callback as an error instead of
        /// skipping it silently.
        /// </summary>
        void onQuerySuccess(int lostPayIndex)
        {
            if (onQueryDone != null)
                onQueryDone(lostPayIndex);
            else
                Debug.LogError("Didn't find onQueryDone action, please check if it exists!", SuperSDK.Instance);
        }

        /// <summary>
        /// Failure is only logged and the caller's delegate is not invoked, so a caller waiting on
        /// onQueryDone gets no signal when the query fails.
        /// </summary>
        void onQueryFail(string errorMsg)
        {
            Debug.Log("Query failed, errorMsg=" + errorMsg, SuperSDK.Instance);
        }
    }


    /// <summary>
    /// The reward callbacks take no arguments because the Java side reports only success or
    /// failure.
    /// </summary>
    internal class RewardListener : AndroidJavaProxy
    {
        private Action onRewardSuccess, onRewardFail;

        public RewardListener(Action onRewardSuccess, Action onRewardFail) : base(
            "com.brirevio.ad.listener.RewardListener")
        {
            this.onRewardSuccess = onRewardSuccess;
            this.onRewardFail    = onRewardFail;
        }


        void onSuccess()
        {
            Debug.Log("Reward success", SuperSDK.Instance);

            onRewardSuccess?.Invoke();
        }

        void onFail()
        {
            Debug.Log("Reward Fail");
            onRewardFail?.Invoke();
        }
    }

    public class SuperSDK : MonoBehaviour
    {
        public const  string   version = "v2.1.0";
        private static SuperSDK _instance;

        public static SuperSDK Instance
        {
            get
            {
                // Unity's bool conversion is false both for null and for a destroyed component, so
                // a destroyed instance is replaced. AddComponent runs Awake at once, and Awake
                // stores the new component in _instance before this assignment runs.
                if (!_instance)
                    _instance = new GameObject("SuperSDK").AddComponent<SuperSDK>();
                return _instance;
            }
        }

        /// <summary>
        /// Both fields stay null until Init runs on Android, and every other Android branch uses
        /// androidAgent without checking it.
        /// </summary>
        private AndroidJavaObject activity;

        private AndroidJavaObject androidAgent;

        private void Awake()
        {
            // A later SuperSDK placed in a scene overwrites the stored instance, and the earlier
            // one is not destroyed.
            _instance = this;
            // Keeps the object, and with it the stored Java references, alive across scene loads.
            DontDestroyOnLoad(this);

            Debug.Log("SuperSDK version:" + version, this);
        }

        public void Init(Action<int, bool> onInitSuccess, Action<string> onInitFail)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // If resolving the activity or the manager fails, or the init call itself fails,
                // the exception is logged and its message goes to onInitFail. On success, the Java
                // side reports the result later through InitListener.
                try
                {
                    // The activity is fetched once here and reused by every later call that passes
                    // it to Java.
                    activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                              .GetStatic<AndroidJavaObject>("currentActivity");

                    androidAgent = new AndroidJavaClass("com.brirevio.ad.ADManager")
                                  .CallStatic<AndroidJavaObject>("getInstance");

                    Debug.Log("Init...", this);

                    androidAgent.Call("init", activity, new InitListener(onInitSuccess, onInitFail));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);

                    onInitFail?.Invoke(e.Message);
                }
            }
            else
            {
                Debug.Log("Invoke Init...", this);
            }
        }

        public void ShowToast(string text)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Show Toast:" + text, this);
                // Unlike Init, this call and the ones below have no try/catch, so an exception
                // from the Java call reaches the caller.
                androidAgent.Call("toast", activity, text);
            }
            else
            {
                Debug.Log("Invoke ShowToast:" + text, this);
            }
        }

        public void Pay(int payIndex, Action<int> onPaySuccess, Action<string> onPayFail)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Start Pay, payIndex=" + payIndex, this);
                // payIndex goes to Java unchanged and comes back through PayListener.onSuccess.
                androidAgent.Call("pay", activity, payIndex, new PayListener(onPaySuccess, onPayFail));
            }
            else
            {
                Debug.Log("Invoke Pay, payIndex=" + payIndex, this);
            }
        }

        public void OrderQuery(Action<int> onQueryDone)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Invoke OrderQuery", this);
                // This Java method takes only the listener and no activity.
                androidAgent.Call("replacement", new QueryListener(onQueryDone));
            }
            else
            {
                Debug.Log("Invoke OrderQuery", this);
            }
        }


        public void Exit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Invoke Exit", this);
                androidAgent.Call("onExit", activity);
            }
            else
            {
                Debug.Log("Invoke Exit", this);
            }
        }

        public void ShowInterstitial()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Show interstitial", this);
                androidAgent.Call("instl", activity);
            }
            else
            {
                Debug.Log("Invoke ShowInterstitial", this);
            }
        }

        public void ShowVideo(Action onRewardSuccess, Action onRewardFail)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Show video", this);
                // A new RewardListener is created for each video, so each result reaches the
                // delegates passed with that call.
                androidAgent.Call("video", activity, new RewardListener(onRewardSuccess, onRewardFail));
            }
            else
            {
                Debug.Log("Invoke ShowVideo", this);
            }
        }

        public void ShowBanner()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Show banner", this);
                androidAgent.Call("banner", activity);
            }
            else
            {
                Debug.Log("Invoke ShowBanner", this);
            }
        }

        public void MoreGames()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Invoke MoreGames", this);
                androidAgent.Call("moreGames", activity);
            }
            else
            {
                Debug.Log("Invoke MoreGames", this);
            }
        }

        public void PrivacyPolicy()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Invoke PrivacyPolicy", this);
                // Called with no arguments, unlike the calls above that pass the activity.
                androidAgent.Call("privacyPolicy");
            }
            else
            {
                Debug.Log("Invoke PrivacyPolicy", this);
            }
        }
    }
}
