/*
 * Java proxy for the interface named in the base constructor; it passes onLoaded, onError and
 * onDismissed unchanged to the wrapped IAdListener.
 */
using UnityEngine;
using SDK.Common;


namespace SDK.Android
{
	internal class AdListener : AndroidJavaProxy
	{
		private IAdListener listener;
		internal AdListener(IAdListener listener) : base("a.a.AdsListener")
		{
			this.listener = listener;
        }

        void onLoaded(string param)
        {
            listener.onLoaded(param);
        }

        void onError(string param,string error)
        {
            listener.onError(param, error);
        }

        void onDismissed(string param)
        {
            listener.onDismissed(param);
        }
	}
}
