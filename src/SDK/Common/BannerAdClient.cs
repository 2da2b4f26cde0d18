/*
 * An interface for showing a banner at an integer position and for hiding it.
 */
namespace SDK.Common
{
    public interface BannerAdClient
    {
        void showBanner(int position);

        void hideBanner();
    }
}
