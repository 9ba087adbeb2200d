// Stand-in for the Google Mobile Ads plugin's InterstitialAd (raises the load/open events and logs; draws nothing).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
#pragma warning disable 67 // AdLeftApplication follows a user action there is none of here
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		private static readonly List<InterstitialAd> shown = new List<InterstitialAd>();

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

		// A loaded ad is shown once; it stays open until the user (a test) closes it.
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			shown.Add(this);
			AdLog.Write("interstitial", adUnitId, "shown");
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			shown.Remove(this);
			AdLog.Write("interstitial", adUnitId, "destroyed");
		}

		/// <summary>Test/host: the user closes every interstitial on screen (raises AdClosing, then AdClosed).</summary>
		public static void CloseShownForTest()
		{
			InterstitialAd[] open = shown.ToArray();
			shown.Clear();
			foreach (InterstitialAd ad in open)
			{
				AdLog.Write("interstitial", ad.adUnitId, "closed");
				if (ad.AdClosing != null)
					ad.AdClosing(ad, EventArgs.Empty);
				if (ad.AdClosed != null)
					ad.AdClosed(ad, EventArgs.Empty);
			}
		}
	}
}
