namespace GoogleMobileAds.Common
{
    /// <summary>
    /// All methods return void, so no outcome comes back to the caller as a value.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize the interface with the AdMob App ID.
        /// </summary>
        /// <param name="appId">AdMob App ID.</param>
        void Initialize(string appId);

        /// <summary>
        /// Sets the volume for ads that play video. A value of 0.0f means the app will mute all video ads.
        /// </summary>
        /// <param name="volume">The app's volume for video ads.</param>
        void SetApplicationVolume(float volume);

        /// <summary>
        /// Toggles whether the app will mute ads that play video.
        /// </summary>
        /// <param name="muted">Whether ads that play video will be muted.</param>
        void SetApplicationMuted(bool muted);
    }
}
