#pragma warning disable 0067 // Ignore unused private member warnings

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The native ad template types.
    /// </summary>
    public enum NativeAdType { CustomTemplate }

    /// <summary>
    /// The gender of the user.
    /// </summary>
    public enum Gender { Unknown, Male, Female }

    /// <summary>
    /// The adapter state.
    /// </summary>
    public enum AdapterState { NotReady, Ready }
}
