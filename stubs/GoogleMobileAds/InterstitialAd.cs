// Stand-in for the Google Mobile Ads plugin's InterstitialAd (raises the load/open events and logs; draws nothing).
using System;

namespace GoogleMobileAds.Api
{
#pragma warning disable 67 // AdClosing, AdClosed and AdLeftApplication follow user actions there are none of here
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = AdLog.Load(this, "interstitial", adUnitId, request, AdLoaded, AdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// A loaded ad is shown once; no user closes it here.
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			AdLog.Write("interstitial", adUnitId, "shown");
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			AdLog.Write("interstitial", adUnitId, "destroyed");
		}
	}
}
