// A plain stand-in for the Java side that Unity reaches through JNI: Unity's UnityPlayer and the
// native ad and billing SDK ADManager, which can't be had here. It shows no ads and sells nothing:
// each method prints a line naming itself and answers the listener as the Java side would.
// Billing answers unpaid; only a test's own call may change that or the other settings.
using System;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        // Stands for the running activity; a test may clear it.
        public static object currentActivity = new object();
    }
}

namespace com.brirevio.ad
{
    public class ADManager
    {
        private static readonly ADManager instance = new ADManager();

        public static int adStrategy = 1;
        public static bool supportMoreGames = true;
        public static bool paid;
        public static int? lostPayIndex;
        public static bool noVideo;

        public static ADManager getInstance()
        {
            return instance;
        }

        public void init(object activity, AndroidJavaProxy listener)
        {
            Console.WriteLine("ADManager.init");
            if (activity == null)
                throw new NullReferenceException("init: activity is null");
            listener.Invoke("onSuccess", adStrategy, supportMoreGames);
        }

        public void toast(object activity, string text)
        {
            Console.WriteLine("ADManager.toast: " + text);
        }

        public void pay(object activity, int payIndex, AndroidJavaProxy listener)
        {
            Console.WriteLine("ADManager.pay: " + payIndex);
            if (paid)
                listener.Invoke("onSuccess", payIndex);
            else
                listener.Invoke("onFail", "payIndex " + payIndex + " is unpaid");
        }

        public void replacement(AndroidJavaProxy listener)
        {
            Console.WriteLine("ADManager.replacement");
            if (lostPayIndex.HasValue)
                listener.Invoke("onQuerySuccess", lostPayIndex.Value);
            else
                listener.Invoke("onQueryFail", "no undelivered purchase");
        }

        public void video(object activity, AndroidJavaProxy listener)
        {
            Console.WriteLine("ADManager.video");
            if (noVideo)
                listener.Invoke("onFail");
            else
                listener.Invoke("onSuccess");
        }

        public void instl(object activity)
        {
            Console.WriteLine("ADManager.instl");
        }

        public void banner(object activity)
        {
            Console.WriteLine("ADManager.banner");
        }

        public void moreGames(object activity)
        {
            Console.WriteLine("ADManager.moreGames");
        }

        public void onExit(object activity)
        {
            Console.WriteLine("ADManager.onExit");
        }

        public void privacyPolicy()
        {
            Console.WriteLine("ADManager.privacyPolicy");
        }
    }
}
