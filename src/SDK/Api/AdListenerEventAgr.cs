/*
 * Event data raised by InterstitialAdControl: the ad param, an error text and an ads type.
 */
using System;

namespace SDK.Api
{
    public class AdListenerEventAgr : EventArgs
    {
        public AdListenerEventAgr()
        {
        }

        public string adsType { get; set; }

        public string param { get; set; }

        public string error { get; set; }
    }
}
