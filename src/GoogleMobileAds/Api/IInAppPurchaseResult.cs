namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Purchase resolution type.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Values are fixed explicitly, so their numbers stay put if members are reordered. Failure
        /// is 0, so an unset resolution reads as Failure.
        /// </summary>
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3
    }

    /// <summary>
    /// In-App purchase result.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product id of the item to be purchased.
        /// </summary>
        /// <value>The product id.</value>
        string ProductId { get; }

        /// <summary>
        /// Finish the cosumable in-app purchase. The xplayManagedConsumable in-app
        /// purchase must call this to start another purchase. Developer managed
        /// consumable need not to call this method.
        /// </summary>
        void FinishPurchase();
    }
}
