using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface containing messages for controlling an interstitial ad to the underlying
    /// platform-specific SDK.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        /// Instructs the underlying mobile ads SDK to create an interstitial ad.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Instructs the underlying mobile ads SDK to load the specified ad.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Returns <c>true</c> if the interstitial ad is loaded; otherwise, <c>false</c>.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Instructs the underlying mobile ads SDK to show the interstitial ad on the screen.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Instructs the underlying mobile ads SDK to destroy the interstitial ad.
        /// </summary>
        void DestroyInterstitial();
    }
}
