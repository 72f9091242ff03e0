/*
 * Shows a bottom smart banner ad when the GameManager on the same object has ADS_ON, and hides it
 * in some game states. Update re-shows the banner whenever the menu phase is not MENUPHASE_NULL,
 * and hides it once the phase is null, nl is disabled and tm's state is negative or 8.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

	private bool ADS_ON;
	/// <summary>
	/// Set by ShowAds and cleared by HideAds, so it tracks whether the banner was last shown, which
	/// keeps Update from calling Show or Hide every frame.
	/// </summary>
	private bool AD_LOADED = false;
	private BannerView bannerView;
	private GameManager gm;

	// Use this for initialization
	void Start () {
		gm = GetComponent<GameManager>();
		ADS_ON = gm.ADS_ON;
		Debug.Log("SDHFSDFDS");
		string exampleAd = "ca-app-pub-0000000000000000/0000000000";
		
		if (ADS_ON)
		{
			bannerView = new BannerView(exampleAd, AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest request = new AdRequest.Builder().Build();
			
			// Load the banner with the request.
			bannerView.LoadAd(request);
			ShowAds();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(ADS_ON && !AD_LOADED && gm.menuPhase != GameManager.MENUPHASE_NULL)
		{
			ShowAds();
		}
		else if (gm.menuPhase == GameManager.MENUPHASE_NULL && AD_LOADED && !gm.nl.enabled){
			if(gm.tm.curState< 0 || gm.tm.curState == 8)
			{
				HideAds();
			}
		}
	}
	
	public void HideAds()
	{
		if(ADS_ON)
		{
			gm.SetDebugTxt("Hiding Ads");
			bannerView.Hide();
			AD_LOADED = false;
		}
	}
	
	public void ShowAds()
	{
		if(ADS_ON)
		{
			gm.SetDebugTxt("Showing Ads");
			bannerView.Show ();
			AD_LOADED = true;
		}
	}
	


}
