namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only member is 0, so an unset NativeAdType is CustomTemplate.
        /// </summary>
        CustomTemplate = 0
    }
}
