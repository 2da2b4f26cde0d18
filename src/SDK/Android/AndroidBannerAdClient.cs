/*
 * Android banner client. The constructor looks up the current Unity activity and the a.a.AdConfig
 * class once, and showBanner and hideBanner become static Java calls that receive that activity.
 */
using SDK.Common;
using UnityEngine;

namespace SDK.Android
{
    internal class AndroidBannerAdClient : BannerAdClient
    {
        private AndroidJavaObject activity;
        private AndroidJavaClass ads;

        public AndroidBannerAdClient()
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            ads = new AndroidJavaClass("a.a.AdConfig");
        }



        /// <summary>
        /// These are explicit interface members, so they can be reached only through a
        /// BannerAdClient reference.
        /// </summary>
        void BannerAdClient.showBanner(int position)
        {
            ads.CallStatic("showBanner", new object[] { activity, position });
        }

        void BannerAdClient.hideBanner()
        {
            ads.CallStatic("hideBanner", new object[] { activity });

        }



    }
}
