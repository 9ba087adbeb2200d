// Stand-in for the AdColony video-ad SDK's AdColony class (configured zones are available; a shown video starts and finishes at once; nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool adShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);
	public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

	private static readonly List<string> zones = new List<string>();

	public static void Configure(string version, string appId, params string[] zoneIds)
	{
		Debug.Log("AdColony stand-in: configured app " + appId + " with " + zoneIds.Length + " zone(s)");
		foreach (string zoneId in zoneIds)
		{
			if (zones.Contains(zoneId))
				continue;
			zones.Add(zoneId);
			if (OnAdAvailabilityChange != null)
				OnAdAvailabilityChange(true, zoneId);
		}
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return zones.Contains(zoneId);
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return zones.Contains(zoneId);
	}

	public static bool ShowVideoAd(string zoneId)
	{
		if (!zones.Contains(zoneId))
			return false;
		PlayVideo("video", zoneId);
		return true;
	}

	// The reward amount lives on the ad network's server; the stand-in has none, so it reports 0.
	public static bool ShowV4VC(bool popup, string zoneId)
	{
		if (!zones.Contains(zoneId))
			return false;
		PlayVideo("V4VC video", zoneId);
		if (OnV4VCResult != null)
			OnV4VCResult(true, string.Empty, 0);
		return true;
	}

	// The offer is taken: the video plays as with ShowV4VC.
	public static void OfferV4VC(bool popup, string zoneId)
	{
		ShowV4VC(popup, zoneId);
	}

	/// <summary>Test-only: forgets the configured zones and every registered delegate.</summary>
	public static void ResetForTest()
	{
		zones.Clear();
		OnVideoStarted = null;
		OnVideoFinished = null;
		OnV4VCResult = null;
		OnAdAvailabilityChange = null;
	}

	private static void PlayVideo(string kind, string zoneId)
	{
		Debug.Log("AdColony stand-in: " + kind + " shown in zone " + zoneId);
		if (OnVideoStarted != null)
			OnVideoStarted();
		if (OnVideoFinished != null)
			OnVideoFinished(true);
	}
}
