using UnityEngine;
using SDK.Android;

namespace SDK.Common
{
    /// <summary>
    /// On Android the clients that call the Java plugin, elsewhere the logging dummies. The SDK
    /// client is the dummy everywhere.
    /// </summary>
    internal class SDKClientFactory
    {
        internal static BannerAdClient GetIAdBannerClient()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return new AndroidBannerAdClient();
            }
            return new DummyBannerAdClient();
        }

        internal static IntertitialAdClient GetIAdClient(IAdListener listener)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return new AndroidInterstitialAdClient(listener);
            }
            return new DummyAdClient(listener);
        }

        internal static SDKClient GetISDKClient(ISDKListener listener)
        {
            return new DummyClient(listener);
        }
    }
}
