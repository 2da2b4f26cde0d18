/*
 * Interstitial API that acts both as a forwarder and as the listener. It hands itself to
 * SDKClientFactory and passes every load, show and test call to the client it gets back. The
 * client's onLoaded, onError and onDismissed callbacks become the AdLoaded, AdError and
 * AdDismissed events. With the Android client, setAdListener must register the proxy before any
 * callback can arrive.
 */
using System;
using SDK.Common;


namespace SDK.Api
{
	public class InterstitialAdControl:IAdListener
    {
        private IntertitialAdClient client;

        public InterstitialAdControl()
		{
			client = SDKClientFactory.GetIAdClient (this);

		}
        public void setAdListener()
        {
            client.setAdListener();
        }
        public void loadAds(string param)
        {
            client.loadAds(param);
        }

        /// <summary>
        /// The time-ads methods use the client overloads that take no param.
        /// </summary>
        public void loadTimeAds()
        {
            client.loadAds();
        }

        public void showTimeAds()
        {
            client.showAds();
        }

        public void LoadAndShowTimeAds()
        {
            client.showAds();
        }

        public void loadAndShowAds(string param)
        {
            client.loadAndShowAds(param);
        }

        public void showAds(string param)
        {
            client.showAds(param);
        }
        public void showTest(string str)
        {
            client.showTest(str);
        }

        public void addDeviceTest(string str)
        {
            client.addDeviceTest(str);
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers cannot throw
        /// a null reference.
        /// </summary>
        public event EventHandler<AdListenerEventAgr> AdLoaded = delegate { };
        public event EventHandler<AdListenerEventAgr> AdError = delegate { };
        public event EventHandler<AdListenerEventAgr> AdDismissed = delegate { };
        /// <summary>
        /// adsType is always empty, and error is filled only by onError.
        /// </summary>
        void IAdListener.onLoaded(string param1)
        {
            var args = new AdListenerEventAgr()
            {
                adsType = string.Empty,
                param = param1,
                error = string.Empty
            };
            
            AdLoaded(this, args);
        }
 
        void IAdListener.onError(string param1, string error1)
        {
            var args = new AdListenerEventAgr()
            {
                adsType = string.Empty,
                param = param1,
                error = error1
            };
           
            AdError(this, args);
        }
        void IAdListener.onDismissed(string param1)
        {
            var args = new AdListenerEventAgr()
            {
                adsType = string.Empty,
                param = param1,
                error = string.Empty
            };
           
            AdDismissed(this, args);
        }

    }
}
