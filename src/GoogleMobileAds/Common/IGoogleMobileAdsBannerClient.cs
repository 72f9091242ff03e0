using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface containing messages for controlling a banner ad to the underlying
    /// platform-specific SDK.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Instructs the underlying mobile ads SDK to create and display a banner ad.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Instructs the underlying mobile ads SDK to load the specified ad.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Instructs the underlying mobile ads SDK to show the banner ad on the screen.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Instructs the underlying mobile ads SDK to hide the banner ad from the screen.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Instructs the underlying mobile ads SDK to destroy the banner ad.
        /// </summary>
        void DestroyBannerView();
    }
}
