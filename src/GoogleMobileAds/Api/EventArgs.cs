/*
 * Defines event-argument types for ad callbacks: one carries a load-failure message, the other a
 * CustomNativeTemplateAd.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {
        }

        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeEventArgs()
        { }

        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
