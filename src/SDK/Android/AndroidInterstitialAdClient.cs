/*
 * Android interstitial client that turns each IntertitialAdClient call into a static a.a.AdConfig
 * call, passing the Unity activity captured in the constructor. setAdListener wraps the stored
 * listener in an AdListener proxy so that Java callbacks reach it. Load and show each come in two
 * forms: one sends the param ahead of the activity, and one sends only the activity. addDeviceTest
 * calls a second Java class, and showTest does nothing.
 */
using UnityEngine;
using SDK.Common;

namespace SDK.Android
{
    internal class AndroidInterstitialAdClient : IntertitialAdClient
    {

        private AndroidJavaObject activity;
        private AndroidJavaClass ads;
        AndroidJavaClass adSetting;
        private IAdListener listener;

        public AndroidInterstitialAdClient(IAdListener listener)
        {
            this.listener = listener;
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            ads = new AndroidJavaClass("a.a.AdConfig");
            adSetting = new AndroidJavaClass("com.facebook.ads.AdSettings");

        }

        

        public void setAdListener()
        {

            // Every call wraps the same listener in a new proxy.
            ads.CallStatic("setAdListener", new AdListener(listener));

        }

        public void loadAds(string param)
        {

            ads.CallStatic("loadAds", new object[]{ param, activity });

        }

        public void loadAds()
        {

            ads.CallStatic("loadAds", new object[] { activity });

        }

        public void loadAndShowAds(string param)
        {

            ads.CallStatic("loadAndShowAds", new object[] { param, activity });

        }


        public void showAds(string param)
        {

            ads.CallStatic("showAds", new object[] { param, activity });

        }

        public void showAds()
        {

            ads.CallStatic("showAds", new object[] { activity });

        }



        public void showTest(string str)
        {

        }

        public void addDeviceTest(string str)
        {

            adSetting.CallStatic("addTestDevice", new object[] { str });
        }


    }
}
