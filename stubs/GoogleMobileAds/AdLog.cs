// Stand-in for the Google Mobile Ads plugin's GoogleMobileAds namespace: the shared load step and log of the stand-in ads.
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds
{
	internal static class AdLog
	{
		internal static void Write(string kind, string adUnitId, string what)
		{
			Debug.Log("GoogleMobileAds stand-in: " + kind + " " + adUnitId + " " + what);
		}

		// A load succeeds unless the host set the network as unreachable.
		internal static bool Load(object sender, string kind, string adUnitId, AdRequest request,
			EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Write(kind, adUnitId, "failed to load: no network");
				if (failed != null)
					failed(sender, new AdFailedToLoadEventArgs { Message = "Network Error" });
				return false;
			}
			Write(kind, adUnitId, "loaded (" + request + ")");
			if (loaded != null)
				loaded(sender, EventArgs.Empty);
			return true;
		}
	}
}
