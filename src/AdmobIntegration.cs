using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Keeps a bottom banner and an interstitial loaded for the UI to show. The ad unit ids are set
/// in the scene.
/// </summary>
public class AdmobIntegration : MonoBehaviour
{
	public string bannerAdUnitId;

	public string interstitialAdUnitId;

	private BannerView bannerView;

	private InterstitialAd interstitial;

	private void Awake()
	{
		bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
		bannerView.LoadAd(new AdRequest.Builder().Build());
		requestInterstitial();
	}

	public void showBanner()
	{
		bannerView.Show();
	}

	public void hideBannerAd()
	{
		bannerView.Hide();
	}

	/// <summary>
	/// An interstitial is shown once, so the next one is loaded straight after.
	/// </summary>
	public void showInterstitialAd()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
			requestInterstitial();
		}
	}

	private void requestInterstitial()
	{
		interstitial = new InterstitialAd(interstitialAdUnitId);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}
}
