namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A client having the default resolution of the in-app purcahses, validating the purchase itself.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the in-app purchase.
        /// </summary>
        /// <param name="result">The in-app purchase result.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Determines whether the specified sku is valid purchase.
        /// </summary>
        /// <returns><c>true</c> if the specified sku is valid purchase; otherwise, <c>false</c>.</returns>
        /// <param name="sku">The product SKU.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the Android public key.
        /// </summary>
        /// <value>The base-64 encoded public key.</value>
        string AndroidPublicKey { get; }
    }
}
