/*
 * Wraps the AdColony plugin in one persistent manager. It registers named video zones, configures
 * AdColony with their ids, and hooks the plugin's callbacks. Zones live in a dictionary keyed by a
 * lowercased name, each holding an AdColony zone id and an interstitial or V4VC type. The static
 * helpers reach the zones and the currency through Instance, and callers use them to check
 * availability and play a zone by key. Time and audio are frozen when a video starts and restored
 * when it finishes, and successful V4VC rewards are added to regularCurrency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ADCAdManager : MonoBehaviour {

    #region Unity Custom ADC Plugin Variables

    /// <summary>
    /// Running reward total; in this code only AddToCurrency changes it, adding each successful
    /// V4VC amount.
    /// </summary>
    public int regularCurrency;
    /// <summary>
    /// Filled by Pause so that Resume can put the game back as it was; they mean nothing until
    /// Pause has run.
    /// </summary>
    private float _savedTimeScale;
    private float _savedAudioVolume;

    /// <summary>
    /// Passed to AdColony.Configure as the app version; appId is overwritten by ConfigureZones
    /// before Configure reads it.
    /// </summary>
    public string version = "1.0";
    public string appId = string.Empty;
    private static ADCAdManager _instance;

    /// <summary>
    /// AddZoneToManager always stores keys lowercased, so every lookup lowercases its key before
    /// searching.
    /// </summary>
    public Dictionary<string, ADCVideoZone> videoZones = new Dictionary<string, ADCVideoZone>();

    #endregion

    #region Unity Custom ADC Plugin Methods

    /// <summary>
    /// Returns the cached manager, else finds one in the loaded scenes, else creates a new
    /// GameObject carrying one, so any static helper below can bring a manager into being.
    /// </summary>
    public static ADCAdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ADCAdManager)) as ADCAdManager;

                if (_instance == null)
                {
                    GameObject go = new GameObject("ADCAdManager");
                    _instance = go.AddComponent<ADCAdManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Zones must be registered before AdColony.Configure, because Configure is given the zone ids
    /// collected from the dictionary. DontDestroyOnLoad keeps the zones across scene loads, and a
    /// manager that awakes while another is kept goes at once, so the callbacks are registered once.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        // Configuration runs before the callbacks are added; the zone setup reaches the dictionary
        // through Instance, which caches a manager at that point.
        ConfigureADCPlugin();
        
        AddOnVideoStartedMethod(OnVideoStarted);
        AddOnVideoFinishedMethod(OnVideoFinished);
        AddOnV4VCResultMethod(OnV4VCResult);
        AddOnAdAvailabilityChangeMethod(OnAdAvailabilityChange);

        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start() {}

    // Update is called once per frame
    void Update() {}

    /// <summary>
    /// Saves the current volume and time scale, then mutes and freezes the game; Resume must
    /// follow, since it restores exactly these saved values.
    /// </summary>
    public void Pause() {
        _savedAudioVolume = AudioListener.volume;
        AudioListener.pause = true;
        AudioListener.volume = 0f;
        _savedTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Puts back the time scale and volume from the last Pause, then unpauses the listener.
    /// </summary>
    public void Resume() {
        Time.timeScale = _savedTimeScale;
        AudioListener.volume = _savedAudioVolume;
        AudioListener.pause = false;
    }

    public void ConfigureADCPlugin()
    {
        // Zones must be in the dictionary first, since the id array passed to Configure is built
        // from it.
        ConfigureZones();

        // Configure AdColony
        AdColony.Configure(
            version, // Arbitrary app version
            this.appId, // ADC App ID
            GetVideoZoneIdsAsStringArray()
        );
    }

    public void ConfigureZones()
    {
        // Sets the app id and registers one interstitial zone under the key adzone1.
        this.appId = "YOUR_ADCOLONY_APP_ID";
        AddZoneToManager("adzone1", "YOUR_ADCOLONY_ZONE_ID", ADCVideoZoneType.Interstitial);
    }

    // Delegates
    void OnVideoStarted()
    {
        Debug.Log("On Video Started");
        // Freezes time and mutes audio while the ad plays; OnVideoFinished undoes it through
        // Resume.
        Pause();
    }

    void OnVideoFinished(bool adWasShown)
    {
        Debug.Log("On Video Finished, and Ad was shown: " + adWasShown);
        Resume();
    }

    void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
            // Credits only on success, going through Instance to regularCurrency.
            AddToCurrency(amount);
        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
        }
    }

    void OnAdAvailabilityChange(bool avail, string zoneId)
    {
        Debug.Log("Ad Availability Changed to available=" + avail + " In zone: " + zoneId);
    }

    // Adding and Removing Delegates Utility Functions
    public static void AddOnVideoStartedMethod(AdColony.VideoStartedDelegate onVideoStarted)
    {
        // These helpers only add or remove a handler on AdColony's static events; a handler added
        // twice is called twice until it is removed as many times.
        AdColony.OnVideoStarted += onVideoStarted;
    }
    public static void RemoveOnVideoStartedMethod(AdColony.VideoStartedDelegate onVideoStarted)
    {
        AdColony.OnVideoStarted -= onVideoStarted;
    }
    public static void AddOnVideoFinishedMethod(AdColony.VideoFinishedDelegate onVideoFinished)
    {
        AdColony.OnVideoFinished += onVideoFinished;
    }
    public static void RemoveOnVideoFinishedMethod(AdColony.VideoFinishedDelegate onVideoFinished)
    {
        AdColony.OnVideoFinished -= onVideoFinished;
    }
    public static void AddOnV4VCResultMethod(AdColony.V4VCResultDelegate onV4VCResult)
    {
        AdColony.OnV4VCResult += onV4VCResult;
    }
    public static void RemoveOnV4VCResultMethod(AdColony.V4VCResultDelegate onV4VCResult)
    {
        AdColony.OnV4VCResult -= onV4VCResult;
    }
    public static void AddOnAdAvailabilityChangeMethod(AdColony.AdAvailabilityChangeDelegate onAdAvailabilityChange)
    {
        AdColony.OnAdAvailabilityChange += onAdAvailabilityChange;
    }
    public static void RemoveOnAdAvailabilityChangeMethod(AdColony.AdAvailabilityChangeDelegate onAdAvailabilityChange)
    {
        AdColony.OnAdAvailabilityChange -= onAdAvailabilityChange;
    }

    #endregion

    #region Unity Utility Methods

    public static void AddToCurrency(int amountToAddToCurrency)
    {
        // For example, a total of 10 and a reward of 5 gives 15.
        Instance.regularCurrency = Instance.regularCurrency + amountToAddToCurrency;
    }

    public static int GetRegularCurrencyAmount()
    {
        return Instance.regularCurrency;
    }

    public static void ResetADCAdManagerZones()
    {
        // Empties the dictionary only and makes no AdColony call.
        GetVideoZonesDictionary().Clear();
    }

    /* Tells us if a video is available by zone key */
    public static bool IsVideoAvailableByZoneKey(string zoneKey)
    {
        // Starts false, so an unknown key, a missing zone, or a type that is neither Interstitial
        // nor V4VC all report unavailable; otherwise AdColony is asked with the check that matches
        // the zone type.
        bool zoneIsAvailable = false;
        if (ContainsZoneKey(zoneKey))
        {
            // Get the zone object
            ADCVideoZone videoZone = GetVideoZoneObjectByKey(zoneKey);
            if (videoZone != null)
            {
                // Switch Based on Zone Type
                if (videoZone.zoneType == ADCVideoZoneType.Interstitial)
                {
                    if (AdColony.IsVideoAvailable(videoZone.zoneId))
                    {
                        zoneIsAvailable = true;
                    }
                }
                else if (videoZone.zoneType == ADCVideoZoneType.V4VC)
                {
                    if (AdColony.IsV4VCAvailable(videoZone.zoneId))
                    {
                        zoneIsAvailable = true;
                    }
                }
                else
                {
                    // If we get here, do nothing.
                }
            }
        }

        return zoneIsAvailable;
    }

    // Adding/Removing Zones to the Manager
    public static void AddZoneToManager(string zoneKey, string zoneId, ADCVideoZoneType videoZoneType)
    {
        // Lowercasing makes AdZone1 and adzone1 the same entry; an existing entry is replaced,
        // with a warning that shows the old id.
        zoneKey = zoneKey.ToLower();
        if (ContainsZoneKey(zoneKey))
        {
            Debug.LogWarning("The ad manager overwrote the previous video zoneId: " + GetZoneIdByKey(zoneKey) + " for the video zone named " + zoneKey + " with the new video zoneId of: " + zoneId);
        }
        else
        {
            Debug.LogWarning("The ad manager has added the video zone named " + zoneKey + " with the video zoneId of: " + zoneId);
        }

        // Indexer assignment both adds and overwrites, so a duplicate key never throws.
        GetVideoZonesDictionary()[zoneKey] = new ADCVideoZone(zoneId, videoZoneType);
    }

    public static ADCVideoZone GetVideoZoneObjectByKey(string key)
    {
        // Returns null when the key is unknown.
        key = key.ToLower();
        if (ContainsZoneKey(key))
        {
            return GetVideoZonesDictionary()[key];
        }
        return null;
    }

    public static string GetZoneIdByKey(string key)
    {
        // Returns an empty string, not null, when the key is unknown.
        key = key.ToLower();
        if (ContainsZoneKey(key))
        {
            return GetVideoZonesDictionary()[key].zoneId;
        }
        return string.Empty;
    }

    public static bool ContainsZoneKey(string key)
    {
        // Callers may pass any casing; a null key throws on ToLower.
        key = key.ToLower();
        if (GetVideoZonesDictionary().ContainsKey(key)) // Found!
        {
            return true;
        }
        return false;
    }

    public static void RemoveZoneFromManager(string zoneKey)
    {
        zoneKey = zoneKey.ToLower();
        // Removing an absent key does nothing, because Dictionary.Remove then just returns false.
        GetVideoZonesDictionary().Remove(zoneKey);
    }

    public static string[] GetVideoZoneIdsAsStringArray()
    {
        Dictionary<string, ADCVideoZone> videoZonesDictionary = GetVideoZonesDictionary();
        // One slot per zone, filled in the dictionary's enumeration order, so two keys sharing an
        // id put that id in twice; an empty dictionary gives an empty array.
        string[] arrayToCopyTo = new string[GetVideoZonesDictionary().Count];

        // Loop through all the video zones in the dictionary, getting the zoneId for each and building the string array.
        int i = 0;
        foreach (KeyValuePair<string, ADCVideoZone> pair in videoZonesDictionary)
        {
            arrayToCopyTo[i] = pair.Value.zoneId;
            i++;
        }
        return arrayToCopyTo;
    }

    public static Dictionary<string, ADCVideoZone> GetVideoZonesDictionary()
    {
        return Instance.videoZones;
    }

    /* Play a video by a given zone name */
    public static void ShowVideoAdByZoneKey(string zoneIdKey, bool offerV4VCBeforePlay = false, bool showPopUpAfter = false)
    {
        // An unknown key gives a null zone and an empty id, but the availability check then
        // returns false, so videoZone is only read when it exists.
        ADCVideoZone videoZone = GetVideoZoneObjectByKey(zoneIdKey);
        string zoneId = GetZoneIdByKey(zoneIdKey);

        if (IsVideoAvailableByZoneKey(zoneIdKey))
        {
            // Switch Based on Zone Type
            if (videoZone.zoneType == ADCVideoZoneType.Interstitial)
            {
                AdColony.ShowVideoAd(zoneId);
            }
            else if (videoZone.zoneType == ADCVideoZoneType.V4VC)
            {
                // For V4VC zones, offerV4VCBeforePlay chooses OfferV4VC over ShowV4VC, and
                // showPopUpAfter is passed to either.
                if (offerV4VCBeforePlay)
                {
                    AdColony.OfferV4VC(showPopUpAfter, zoneId);
                }
                else
                {
                    AdColony.ShowV4VC(showPopUpAfter, zoneId);
                }
            }
            else
            {
                Debug.Log("An incorrect video zone type was requested to play. Please resolve this issue.");
            }
            Debug.Log("The zone '" + zoneId + "' was requested to play.");
        }
        else
        {
            Debug.Log("The zone '" + zoneId + "' was requested to play, but it is NOT ready to play yet.");
        }
    }
    #endregion

}

/// <summary>
/// Holds an AdColony zone id together with the zone's type; the manager stores one per key.
/// </summary>
public class ADCVideoZone
{
    public string zoneId = string.Empty;
    public ADCVideoZoneType zoneType;

    public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
    {
        this.zoneId = newZoneId;
        this.zoneType = newVideoZoneType;
    }
}
