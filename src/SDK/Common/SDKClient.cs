/*
 * The operations of the general SDK client: start, tracking, exit and exit ads, the more-apps data
 * as a string, and default ad settings. SDKClientFactory returns DummyClient for it on every
 * platform.
 */
namespace SDK.Common
{
    public interface SDKClient
    {
        void startSDK();

        void tracking(string packageName, string cpaId);

        void exitApp();

        void showTest(string str);

        void showExitAds();

        void loadExitAds();

        bool isExitAdLoaded();

        string getMoreApp();

        void setDefaultAds(string param, string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color);

        void setDefaultAdsAllParam(string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color);
    }
}
