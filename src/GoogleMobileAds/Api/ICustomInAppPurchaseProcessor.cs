namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A client having the custom resolution of the in-app purcahses, validating the purchase itself.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the in-app purchase.
        /// </summary>
        /// <param name="purchase">The in-app purchase result.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
