namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A custom in-app purchase object that can record resolution.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product id of the item to be purchased.
        /// </summary>
        /// <value>The product id.</value>
        string ProductId { get; }

        /// <summary>
        /// Record the resolution of the in-app purchase.
        /// </summary>
        /// <param name="resolution">The resolution of the comsumable in-app purchase.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
