/*
 * Banner client whose constructor and both methods only write a Debug.Log line; showBanner
 * includes the requested position, and nothing is displayed.
 */
using UnityEngine;

namespace SDK.Common
{
    internal class DummyBannerAdClient : BannerAdClient
    {

        public DummyBannerAdClient()
        {
            Debug.Log("Created DummyBannerAdClient");
        }

        public void showBanner(int position)
        {
            Debug.Log("Show Banner Ads with activity, position = " + position);
        }

        public void hideBanner()
        {
            Debug.Log("Dummy Hide Banner");
        }

      
    }
}
