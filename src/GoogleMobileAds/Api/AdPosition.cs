using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Position of an ad in its parent view.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Values are numbered explicitly; renumbering changes what any stored or passed int means.
        /// </summary>
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6,
    }
}
