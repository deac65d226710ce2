// Stand-in for the Google Mobile Ads SDK: no network and nothing shown; each call prints one line
// saying what the ad would do.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		private int width;

		private int height;

		public AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public override string ToString() => width + "x" + height;
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public class BannerView
	{
		private string description;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			description = "banner " + adSize + " at " + position + " (" + adUnitId + ")";
		}

		public void LoadAd(AdRequest request) => Console.WriteLine("ad: " + description + " loaded");

		public void Show() => Console.WriteLine("ad: banner shown");

		public void Hide() => Console.WriteLine("ad: banner hidden");
	}

	public class InterstitialAd
	{
		private string adUnitId;

		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			// The load completes at once here, so IsLoaded is true straight after LoadAd; the real
			// SDK loads over the network and reports later.
			loaded = true;
			Console.WriteLine("ad: interstitial (" + adUnitId + ") loaded");
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			loaded = false;
			Console.WriteLine("ad: interstitial shown");
		}
	}
}
