using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enum for the native ad types that are supported by the Mobile Ads SDK.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// As the sole member, this equals default(NativeAdType), value 0.
        /// </summary>
        CustomTemplate
    }
}
