/*
 * SDK client that logs every call with Debug.Log and carries none of them out. The listener it
 * stores is never called, so SDKControl's onFinish and onError never fire with it.
 */
using System;
using UnityEngine;

namespace SDK.Common
{
	internal class DummyClient :SDKClient
	{
		private ISDKListener listener;

		public DummyClient (ISDKListener listener)
		{
			this.listener = listener;
			Debug.Log ("Created DummyClient");

		}

		public void startSDK ()
		{
			Debug.Log ("Dummy start SDK");
		}

        public void tracking(string packageName, string cpaId)
        {
            Debug.Log("Dummy call tracking CPA tingting");
        }

		public void exitApp()
        {
			Debug.Log ("Dummy exit App");
		}

        public void showTest(string str)
		{
			Debug.Log ("Dummy show Test :  " + str);
		}

        public void showExitAds()
        {
            Debug.Log("Dummy Show exit ads");
        }

        public void loadExitAds()
        {
            Debug.Log("Dummy Load exit ads");
        }
        /// <summary>
        /// Always reports no exit ad, so DemoScript's Escape handler quits at once while this
        /// client is in use.
        /// </summary>
        public bool isExitAdLoaded()
        {
            Debug.Log("Dummy Load exit ads false !");
            return false;
        }

        /// <summary>
        /// Gives an empty string as the more-app data.
        /// </summary>
        public string getMoreApp()
        {
            Debug.Log("Dummy Load data more app !");
            return string.Empty;
        }




        /// <summary>
        /// Only param, type and idads are logged; the numeric settings are ignored.
        /// </summary>
        public void setDefaultAds(string param, string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color)
        {
            Debug.Log("Dummy Set Ads Default With Param: " + param + " type: " + type + " ids: " + idads);
        }

        public void setDefaultAdsAllParam(string type, string idads, int first, int next, int freAds, int freBottomAds, int back, int color)
        {
            Debug.Log("Dummy Set Ads Default With All Param- Type= " + type + " ids: " + idads);
        }
    }
}
