/*
 * SDK facade that takes an SDKClient from SDKClientFactory, passing itself as the listener. It
 * forwards start, tracking, exit-ad, more-app and default-ad settings to that client. Client
 * callbacks become the onFinish and onError events with EventArgs.Empty, which drops the int and
 * string they carry. The package name comes straight from the current Android activity through
 * JNI.
 */
using System;
using SDK.Common;
using UnityEngine;


namespace SDK.Api
{
    public class SDKControl : ISDKListener
    {
        private SDKClient client;

        /// <summary>
        /// Empty delegates let the interface handlers raise these events when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler<EventArgs> onFinish = delegate { };
        public event EventHandler<EventArgs> onError = delegate { };

        public string packagename = string.Empty;

        public SDKControl()
        {
            client = SDKClientFactory.GetISDKClient(this);
        }

        public void startSDK()
        {
            client.startSDK();
        }

        public void trackingCPA(string Cpa_id)
        {
            // The package name is read again on each call and stored in the public packagename
            // field.
            packagename = GetPackageName();
            client.tracking(packagename, Cpa_id);
        }

        public void exitApp()
        {
            client.exitApp();
        }

        public void showTest(string str)
        {
            client.showTest(str);
        }

        public void showExitAds()
        {
            client.showExitAds();
        }

        public void loadExitAds()
        {
            client.loadExitAds();
        }

        public bool isExitAdsLoad()
        {
            return client.isExitAdLoaded();
        }

        public string getMoreApp()
        {
            return client.getMoreApp();
        }

        public void setDefaultAds(string param, string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color)
        {
            client.setDefaultAds(param, type, idads, first, next, freAds, freBottomAds, back, color);
        }

        public void setDefaultAdsAllParam(string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color)
        {
            client.setDefaultAdsAllParam(type, idads, first, next, freAds, freBottomAds, back, color);
        }

        private string GetPackageName()
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            return activity.Call<string>("getPackageName");
        }

        public void RateGame()
        {
            packagename = GetPackageName();
            // Builds a market-scheme store link from the package name fetched just before.
            Application.OpenURL("market://details?id=" + packagename);
        }

        void ISDKListener.onFinish(int intfinish, string str)
        {
            onFinish(this, EventArgs.Empty);
        }

        void ISDKListener.onError(string str)
        {
            onError(this, EventArgs.Empty);
        }
    }
}
