using System;
using GoogleMobileAds.Api;

#pragma warning disable 0067 // Ignore unused private member warnings

namespace GoogleMobileAds.Common{
    /// <summary>
    /// Results reach callers only through these two events, because LoadAd itself returns nothing.
    /// </summary>
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Loads an ad.
        /// </summary>
        /// <param name="request">The request to use for loading an ad.</param>
        void LoadAd(AdRequest request);
    }
}
