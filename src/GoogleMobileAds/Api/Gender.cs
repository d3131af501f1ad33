using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Google Mobile Ads SDK enum for specifying user Gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so default(Gender) means unspecified.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
