namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A position to anchor a BannerView to.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Position banner ad at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Position banner ad at the bottom of the screen.
        /// </summary>
        Bottom
    }

    /// <summary>
    /// Values for indicating a user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Value to indicate that the AdMob server will assign a gender value.
        /// </summary>
        Unknown,

        /// <summary>
        /// Value to indicate a user's gender as being male.
        /// </summary>
        Male,

        /// <summary>
        /// Value to indicate a user's gender as being female.
        /// </summary>
        Female
    }
}
