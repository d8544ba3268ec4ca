// Stand-in for the ad service's interstitial ads (GoogleMobileAds.Api). The ad service can't run
// here: an ad is loaded at once, and showing it prints a line and then closes it as the person
// looking at it would.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public List<string> TestDevices = new List<string>();

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		string mAdUnitId;
		bool mLoaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { mAdUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			mLoaded = true;
			Console.WriteLine("ad: interstitial loaded for " + mAdUnitId);
		}

		public bool IsLoaded() { return mLoaded; }

		public void Show()
		{
			mLoaded = false;
			Console.WriteLine("ad: interstitial shown for " + mAdUnitId);
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { mLoaded = false; }
	}
}
