using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    ///  A client wrapper for CustomNativeTemplateAd object.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the template identifier.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Gets the image asset.
        /// </summary>
        /// <returns>The image asset in bytes presentation.</returns>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the available asset names.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text asset.
        /// </summary>
        /// <returns>The text asset in string.</returns>
        string GetText(string key);

        /// <summary>
        /// Performs the click action in the SDK.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records the impression.
        /// </summary>
        void RecordImpression();
    }
}
