using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

#pragma warning disable 0067 // Ignore unused private member warnings

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The keys passed to GetImageByteArray, GetText and PerformClick are asset names such as those
    /// from GetAvailableAssetNames. GetText gives null for an unknown key, so check it before use.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary> Gets the ID for this custom native template ad. </summary>
        string GetTemplateId();
            
        /// <summary> Gets the ad asset image for the given key as a byte[]. This method
        /// works only for non-impression and non-click image URL ad asset. </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns all the available asset names in the ad.
        /// </summary>
        /// <returns>The set of available asset names in the ad. Cannot return null.
        /// </returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the string value for the given key, or <code>null</code> if the given
        /// key is not available.
        /// </summary>
        /// <returns>The string asset corresponding to the given key.</returns>
        /// <param name="key">The key of the asset you want.</param>
        string GetText(string key);

        /// <summary>
        /// Called when click event should be performed on the view which displays
        /// the ad asset represented by a particular key configured to be the Ad view.
        /// </summary>
        /// <param name="assetName">Key of asset being clicked.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Called when the user impression event is performed on ad.
        /// </summary>
        void RecordImpression();
    }
}

namespace GoogleMobileAds.Common.Mediation.AppLovin {
    /// <summary>
    /// Initialize takes no arguments; consent and age restriction reach the SDK only through the
    /// two setters.
    /// </summary>
    public interface IAppLovinClient
    {
        /// <summary>
        /// Initialize the AppLovin SDK.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Sets whether or not the user has provided consent to the AppLovin SDK.
        /// </summary>
        void SetHasUserConsent(bool hasUserConsent);

        /// <summary>
        /// Sets whether the user should be treated as child-directed for purposes of
        /// the Children's Online Privacy Protection Act ("COPPA").
        /// </summary>
        void SetIsAgeRestrictedUser(bool isAgeRestrictedUser);
    }
}

namespace GoogleMobileAds.Common.Mediation.Chartboost {
    /// <summary>
    /// This is the only Chartboost setting exposed, with no consent flag, unlike the AppLovin,
    /// IronSource and Unity Ads clients.
    /// </summary>
    public interface IChartboostClient
    {
        /// <summary>
        /// Sets whether or not Chartboost should restrict data collection.
        /// </summary>
        void RestrictDataCollection(bool shouldRestrict);
    }
}

namespace GoogleMobileAds.Common.Mediation.IronSource {
    public interface IIronSourceClient
    {
        /// <summary>
        /// Sets whether or not the user has provided consent to the IronSource SDK under
        /// the General Data Protection Regulation (GDPR).
        /// When the value is true, IronSource serves personalized Ads; when the value is
        /// false, IronSource serves non-personalized Ads.
        /// </summary>
        /// <param name="consent">True to allow personalized ads; otherwise, false.</param>
        void SetConsent(bool consent);
    }
}

namespace GoogleMobileAds.Common.Mediation.UnityAds {
    /// <summary>
    /// Takes the same single consent bool as the IronSource client, under a different method name.
    /// </summary>
    public interface IUnityAdsClient
    {
        /// <summary>
        /// Sets whether or not the user has provided consent to the Unity Ads SDK
        /// under the General Data Protection Regulation (GDPR).
        /// When the value is true, Unity Ads serves personalized Ads; when the value
        /// if false, Unity Ads serves non-personalized Ads.
        /// </summary>
        /// <param name="consent">True to allow personalized ads; otherwise, false.</param>
        void SetGDPRConsentMetaData(bool consent);
    }
}

namespace GoogleMobileAdsMediationTestSuite.Common {
    /// <summary>
    /// AdRequest is write-only, so callers cannot read the request back and must keep their own
    /// reference if they need it later.
    /// </summary>
    public interface IMediationTestClient
    {
        /// <summary>
        /// Emitted when the Mediation Test Suite is dismissed.
        /// </summary>
        event EventHandler<EventArgs> OnMediationTestSuiteDismissed;

        /// <summary>
        /// Sets the AdRequest using which Mediation Test Suite is opened.
        /// </summary>
        AdRequest AdRequest { set; }

        /// <summary>
        /// Opens the Mediation Test Suite.
        /// </summary>
        void Show(string appId);
    }
}
