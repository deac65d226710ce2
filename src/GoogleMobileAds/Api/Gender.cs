namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Google mobile ads gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so an unset Gender is Unknown.
        /// </summary>
        Unknown = 0,
        Male,
        Female
    }
}
