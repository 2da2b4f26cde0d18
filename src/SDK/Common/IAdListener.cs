namespace SDK.Common
{
    /// <summary>
    /// Receives the interstitial ad's callbacks.
    /// </summary>
    public interface IAdListener
    {
        void onLoaded(string param);

        void onError(string param, string error);

        void onDismissed(string param);
    }
}
