using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface for the native custom template ad.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the custom native ad template ID.
        /// </summary>
        /// <returns>The ID of the custom native template ad.</returns>
        string GetTemplateId();

        /// <summary>
        /// For the native asset with the specified key, returns an image associated with that key
        /// in the native ad as a byte array.
        /// </summary>
        /// <returns>The image byte array.</returns>
        /// <param name="key">The key for the image to be retrieved.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the available asset names.
        /// </summary>
        /// <returns>The available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// For the native asset with the specified key, returns an string associated with that key
        /// in the native ad.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="key">The key for the Text to be retrieved.</param>
        string GetText(string key);

        /// <summary>
        /// Performs a click on the native ad for the given asset name.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression for the ad.
        /// </summary>
        void RecordImpression();
    }
}
