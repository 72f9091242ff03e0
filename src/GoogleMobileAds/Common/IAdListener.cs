namespace GoogleMobileAds.Common
{
    /// <summary>
    /// An interface for interacting with a communication bridge between Unity and Google
    /// Mobile Ads.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Received when an ad is successfully loaded.
        /// </summary>
        void FireAdLoaded();
        
        /// <summary>
        /// Received when an ad request fails to load.
        /// </summary>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Received when an ad opens an overlay that covers the screen.
        /// </summary>
        void FireAdOpened();
        
        /// <summary>
        /// Received when an ad overlay is about to close.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Received when an ad returns to the application from an overlay after being
        /// dismissed.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Received when an ad leaves the application.
        /// </summary>
        void FireAdLeftApplication();
    }
}
