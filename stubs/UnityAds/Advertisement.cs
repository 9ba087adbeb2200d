// Stand-in for the Unity Ads 1.x plugin's Advertisement, ShowOptions and ShowResult (Initialize makes an ad ready; Show logs and finishes at once; nothing is drawn).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool allowPrecache { get; set; }

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		// Show finishes before it returns, so no ad is ever left showing.
		public static bool isShowing
		{
			get { return false; }
		}

		public static void Initialize(string appId, bool testMode = false)
		{
			if (isInitialized)
				return;
			isInitialized = true;
			Debug.Log("UnityAds stand-in: initialized " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool isReady(string zoneId = null)
		{
			return isInitialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (!isInitialized)
			{
				Debug.Log("UnityAds stand-in: not initialized, nothing shown");
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Failed);
				return;
			}
			Debug.Log("UnityAds stand-in: ad shown" + (zoneId != null ? " in zone " + zoneId : ""));
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}

		/// <summary>Test-only: back to not initialized.</summary>
		public static void ResetForTest()
		{
			isInitialized = false;
			allowPrecache = false;
		}
	}
}
