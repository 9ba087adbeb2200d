// Stand-in for the Google Mobile Ads plugin's BannerView (raises the load/open events and logs; draws nothing).
using System;

namespace GoogleMobileAds.Api
{
#pragma warning disable 67 // AdClosing, AdClosed and AdLeftApplication follow user actions there are none of here
	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		private readonly string adUnitId;
		private bool visible = true;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			AdLog.Load(this, "banner", adUnitId, request, AdLoaded, AdFailedToLoad);
		}

		public void Show()
		{
			visible = true;
			AdLog.Write("banner", adUnitId, "shown");
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
		}

		// The game hides a hidden banner every frame, so only a change is logged.
		public void Hide()
		{
			if (!visible)
				return;
			visible = false;
			AdLog.Write("banner", adUnitId, "hidden");
		}

		public void Destroy()
		{
			visible = false;
			AdLog.Write("banner", adUnitId, "destroyed");
		}
	}
}
