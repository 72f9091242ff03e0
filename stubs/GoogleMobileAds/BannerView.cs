// Stand-in for Google Mobile Ads (an ad service, not rebuilt): the banner only prints when it is
// shown or hidden.
using System;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class BannerView {
		readonly string adUnitId;
		public BannerView (string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
		public void LoadAd (AdRequest request) { }
		public void Show () { Console.WriteLine("[ads] banner shown (" + adUnitId + ")"); }
		public void Hide () { Console.WriteLine("[ads] banner hidden"); }
	}
}
