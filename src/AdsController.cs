/*
 * Decides which ad network fills each banner and interstitial slot. It draws random numbers
 * against fixed and inspector-set chances and falls back through AdMob, two custom ad controllers,
 * Unity Ads and AdColony. Each public request or show method returns at once when IAPManager
 * reports a purchase. Banners are re-chosen at most every 30 seconds of unscaled time, and the
 * winner is stored in showing, which ShowBanner reads to show the matching source. Interstitials
 * are throttled by a call counter and a 200-second timer, and video sources have their own counter
 * and a 500-second timer.
 */
using UnityEngine;
using System;
using GoogleMobileAds;

public class AdsController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to start. Later copies destroy themselves in Start.
	/// </summary>
	public static AdsController current;

	bool hidden = false;
	float lastInterstitialTime = 0;
	/// <summary>
	/// Counts RequestInterstitial calls since the last call that passed the throttle, and is reset
	/// to 0 there.
	/// </summary>
	int request = 0; //request post interstitial

	public string ADCAppID; //not used
	public string ADCAdZone;
	bool adcolonyisvideoready = false; //not used
	bool adcolonyconfigured = false;
	
	/// <summary>
	/// These two count every RequestInterstitial call, throttled ones included, and are reset only
	/// when their own source actually shows.
	/// </summary>
	int reqforvideo; // banner video request
	int reqforadmob; // banner admob request

	public float onlineCustomChance = 0.5f;
	public float offlineChance = 0.5f;
	public float videoChance = 0.75f;
	public float admobChance = 0.2f;
	public float customChance = 0.05f;

	/// <summary>
	/// Last banner source chosen: 1 is custom online, 2 is custom offline and 3 is AdMob. It stays
	/// -1 until the first choice, which makes ShowBanner request one.
	/// </summary>
	int showing = -1;

	/// <summary>
	/// Starting at -200 puts the first RequestBanner call past the 30-second gap.
	/// </summary>
	float lastRequestTime = -200;

	public int requestInterval = 3; // inters interval 

	bool adcolonyinterstitialhidden = true;

	float lastVideoTime = -1;
	/// <summary>
	/// While this is true, the timed video path is skipped. Before the first video attempt, only
	/// reqforvideo reaching 10 can open that path.
	/// </summary>
	bool firstvideorequest = true;

	// Use this for initialization
	void Start ()
	{
		InitializeAdColony ();
		// The first banner is requested 10 seconds after start.
		Invoke ("RequestTimedBanner", 10);

		if (current == null)
		{
			DontDestroyOnLoad(gameObject);
			current = this;
		} else if (current != this)
		{
			Destroy(gameObject);
		}
	}

	// A copy destroyed by the check above registered its video callbacks too; they go with it.
	void OnDestroy ()
	{
		ADCAdManager.RemoveOnAdAvailabilityChangeMethod(new AdColony.AdAvailabilityChangeDelegate(OnAvailabilityChange));
		ADCAdManager.RemoveOnVideoFinishedMethod(new AdColony.VideoFinishedDelegate(OnVideoFinished));
	}

	// Invoke calls only parameterless methods, so the timed first banner comes through here.
	private void RequestTimedBanner() { RequestBanner(); }

	// request and show next banner
	public void RequestBanner(bool forced = false) {
		if (IAPManager.Instance != null && IAPManager.CheckIfAnythingWasBought ())
			return;
		if (IAPManager.CheckIfAnythingWasBought ())
			return;
		// check for recall of banner
		if (Time.unscaledTime - lastRequestTime > 30 || forced) {
			lastRequestTime = Time.unscaledTime;

			// 5% of choices go to custom ads, and half of those try the online custom banner
			// first. The rest try AdMob. Every branch sets showing, and each failure ends at the
			// offline custom banner.
			if(UnityEngine.Random.Range(0f,1f) <= 0.05f) {

				if(UnityEngine.Random.Range(0f,1f) <= 0.5f) {

					if(CustomAdsOnlineBanner.current != null) {

						if(CustomAdsOnlineBanner.current.RequestBanner()) {
							Debug.Log("Showing Custom Online Banner");
							showing = 1;
						}
						else {
							Debug.Log ("Showing Custom Offline Banner");
							CustomAdsBannerController.current.RequestBanner();
							showing = 2;
						}
						                                 
					}
					else {
						Debug.Log ("Showing Custom Offline Banner");
						CustomAdsBannerController.current.RequestBanner();
						showing = 2;
					}

				}
				else {
					Debug.Log ("Showing Custom Offline Banner");
					CustomAdsBannerController.current.RequestBanner();
					showing = 2;
				}
			}
			else if(AdMobBannerController.current!=null) {
				// AdMob's ShowBanner returns false while its banner is unloaded or offline. In
				// that case the same 50/50 custom choice as above is made.
				if(AdMobBannerController.current.ShowBanner()) {
					Debug.Log ("Showing AdMob! yay!");
					showing = 3;
				}
				else {
					if(UnityEngine.Random.Range(0f,1f) <= 0.5f) {
						
						if(CustomAdsOnlineBanner.current != null) {
							
							if(CustomAdsOnlineBanner.current.RequestBanner()) {
								Debug.Log("Showing Custom Online Banner");
								showing = 1;
							}
							else {
								Debug.Log ("Showing Custom Offline Banner");
								CustomAdsBannerController.current.RequestBanner();
								showing = 2;
							}
							
						}
						else {
							Debug.Log ("Showing Custom Offline Banner");
							CustomAdsBannerController.current.RequestBanner();
							showing = 2;
						}
						
					}
					else {
						Debug.Log ("Showing Custom Offline Banner");
						CustomAdsBannerController.current.RequestBanner();
						showing = 2;
					}
				}
			}
			else {
				// Reached only when no AdMob controller exists.
				if(UnityEngine.Random.Range(0f,1f) <= 0.5f) {
					
					if(CustomAdsOnlineBanner.current != null) {
						
						if(CustomAdsOnlineBanner.current.RequestBanner()) {
							Debug.Log("Showing Custom Online Banner");
							showing = 1;
						}
						else {
							Debug.Log ("Showing Custom Offline Banner");
							CustomAdsBannerController.current.RequestBanner();
							showing = 2;
						}
						
					}
					else {
						Debug.Log ("Showing Custom Offline Banner");
						CustomAdsBannerController.current.RequestBanner();
						showing = 2;
					}
					
				}
				else {
					Debug.Log ("Showing Custom Offline Banner");
					CustomAdsBannerController.current.RequestBanner();
					showing = 2;
				}
			}
		}
	}

	public void RequestInterstitial(bool forced = false) {
		if (IAPManager.Instance != null && IAPManager.CheckIfAnythingWasBought ())
			return;
		if (IAPManager.CheckIfAnythingWasBought ())
			return;
		request++; 
		reqforvideo++;
		reqforadmob++;
		Debug.Log ("Requesting Interstitial tries: " + request);
		// With requestInterval 3, calls 1 to 3 only hide interstitials and call 4 passes and
		// resets request to 0. A gap of more than 200 seconds since the last pass also qualifies,
		// and since lastInterstitialTime starts at 0, any call after 200 s of play passes.
		if (request > requestInterval || Time.unscaledTime - lastInterstitialTime > 200) { //time sence interstital > 200 sec
			lastInterstitialTime = Time.unscaledTime;
			request = 0;
			Debug.Log("Requesting Interstate...");
			// customChance (default 0.05) picks custom ads, and onlineCustomChance then decides
			// whether online is tried before offline. A failed online request falls back to
			// offline.
			if(UnityEngine.Random.Range(0f,1f) < customChance)
			{


				if(UnityEngine.Random.Range(0f,1f) <= onlineCustomChance) {

					if(CustomAdsOnlineInterstitial.current.RequestInterstitial()) {
						Debug.Log ("Interstate Custom Online...");
						return;
					}
					else {
						CustomAdsInterstitialController.current.RequestInterstitial();
						Debug.Log ("Interstate Custom Offline...");
						return;
					}
				}
				else {
					CustomAdsInterstitialController.current.RequestInterstitial();
					Debug.Log ("Interstate Custom Offline...");
					return;
				}
			}
			else if(UnityEngine.Random.Range(0f,1f) < admobChance && reqforadmob > 6 && AdMobBannerController.current.ShowInterstitial() ) {
				reqforadmob = 0;
				Debug.Log ("Interstate AdMob! yay!...");
				return;
			}
			else
			{ // try for video
				bool showingvideo = false;
				Debug.Log ("Trying video ads...");
			
				// && binds tighter than ||. Videos are tried either when 500 s have passed since
				// the last video and this is not the first video attempt, or when 10 calls have
				// piled up, regardless of time.
				if(Time.unscaledTime - lastVideoTime > 500f  && firstvideorequest == false || reqforvideo >= 10) {
					// The integer Random.Range(0,100) gives 0 to 99, so > 50 puts Unity Ads first
					// 49 times in 100.
					if(UnityEngine.Random.Range(0,100)> 50) {
						Debug.Log("UnityAds 1st");
						
						if(UnityAdsInterstateController.current.RequestInterstitial()) {
							Debug.Log ("Interstate UnityAds...");
							showingvideo = true;
						}
						else {
							if(PlayAdColonyVideo ()) {
								Debug.Log ("Interstate AdColony...");
								showingvideo = true;
							}
						}
					}
					else {
						Debug.Log("Adcolony 1st");
						
						if(PlayAdColonyVideo ()) {
							Debug.Log ("Interstate AdColony...");
							showingvideo = true;
						}
						else {
							if(UnityAdsInterstateController.current.RequestInterstitial ()) {
								Debug.Log ("Interstate UnityAds...");
								showingvideo = true;
							}
						}
					}
				}
				else {
					// Only the first closed gate clears this flag. After that, the 500-second
					// timer alone can open the video path.
					firstvideorequest = false;
				}

				if(showingvideo) {
					reqforvideo = 0;
					lastVideoTime = Time.unscaledTime;
					Debug.Log ("A video will be played");
					return;
				}


				
				// With no video playing, AdMob, online custom and offline custom are tried in that
				// order. The offline custom request is the last resort, and its result is not
				// checked.
				if(AdMobBannerController.current.ShowInterstitial()) {
					Debug.Log ("Interstate AdMob! yay!...");
					reqforadmob = 0;
					return;
				}
				
				if(CustomAdsOnlineInterstitial.current.RequestInterstitial()) {
					Debug.Log ("Interstate Custom Online...");
					return;
				}
				
				CustomAdsInterstitialController.current.RequestInterstitial();
				Debug.Log ("Interstate Custom Offline...");
				return;
			} 
		}  
		// Calls that do not pass the throttle hide every interstitial source.
		Debug.Log ("Not Enought Requests" + request);
		HideInterstitial ();
		// not enought request to show interstatial
	}

	// show current banner
	public void ShowBanner() {
		if (IAPManager.Instance != null && IAPManager.CheckIfAnythingWasBought ())
			return;
		if (IAPManager.CheckIfAnythingWasBought ())
			return;
		// A choice older than 30 seconds is replaced first, so the switch below reads the fresh
		// value of showing.
		if (Time.unscaledTime - lastRequestTime > 30)
			RequestBanner (true);
		
		switch (showing) {
		case 1:
			Debug.Log("Show Custom Online B");
			if (CustomAdsOnlineBanner.current != null)
				CustomAdsOnlineBanner.current.Show ();
			break;
		case 2:
			Debug.Log ("Show Custom Offline B");
			if (CustomAdsBannerController.current != null)
				CustomAdsBannerController.current.Show ();
			break;
		case 3:
			Debug.Log ("Show AdMob Banner");
			// If the AdMob banner cannot show, a new forced choice is made, which may switch
			// showing to a custom source.
			if (AdMobBannerController.current != null && AdMobBannerController.current.ShowBanner()==false)
				RequestBanner(true);
			break;
		default:
			Debug.Log("no banner showing, requesting...");
			RequestBanner(true);
			break;
		}
	}

	private void ShowInterstitial() {

	}

	// hides bannerss
	void HideBanner()
	{

		// Hides every banner source that exists, whichever one showing names.
		if (CustomAdsOnlineBanner.current != null) {
			CustomAdsOnlineBanner.current.Hide();
		}

		if (CustomAdsBannerController.current != null) {
			CustomAdsBannerController.current.Hide ();
		}

		if (AdMobBannerController.current != null) {
			AdMobBannerController.current.HideBanner ();
		}

	}
	// hides interstitals
	public void HideInterstitial()
	{
		if (CustomAdsOnlineInterstitial.current != null) {
			CustomAdsOnlineInterstitial.current.Hide();
		}

		if (CustomAdsInterstitialController.current != null) {
			CustomAdsInterstitialController.current.Hide ();
		}


		// For AdColony only the flag is reset here; OnVideoFinished also sets it when a video
		// ends.
		adcolonyinterstitialhidden = true;

		if (UnityAdsInterstateController.current != null) {
			UnityAdsInterstateController.current.Hide();
		}

	}
	// hides everything
	public void HideAll() {
		HideBanner ();
		HideInterstitial ();
	}

	public bool isInterstitialHidden() {
		// The hidden field carries over between calls. When the offline custom controller is
		// missing, the result starts from the previous call's value instead of true.
		if (CustomAdsInterstitialController.current != null) {
			hidden = CustomAdsInterstitialController.current.isHidden();
		}

		if (CustomAdsOnlineInterstitial.current != null) {
			hidden = hidden && CustomAdsOnlineInterstitial.current.isHidden();
		}

		if (UnityAdsInterstateController.current != null) {
			hidden = hidden && UnityAdsInterstateController.current.isHidden();
		}

		if (AdMobBannerController.current != null) {
			hidden = hidden && AdMobBannerController.current.isInterstitialHidden();
		}

		// The result is true only if every present source reports hidden and no AdColony video is
		// marked as playing.
		hidden = hidden && adcolonyinterstitialhidden;

		return hidden; }



	#region Adcolony Stuff

	
	public void InitializeAdColony() {
		
		// With no network, nothing is registered and adcolonyconfigured stays false, so
		// PlayAdColonyVideo tries the setup again later.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;

		if(!adcolonyconfigured) {
			Debug.Log ("Configuring Adcolony...");
			ADCAdManager.AddOnAdAvailabilityChangeMethod(new AdColony.AdAvailabilityChangeDelegate(OnAvailabilityChange));
			ADCAdManager.IsVideoAvailableByZoneKey(ADCAdZone);
			ADCAdManager.AddOnVideoFinishedMethod(new AdColony.VideoFinishedDelegate(OnVideoFinished));
			adcolonyconfigured = true;
		}
	}

	public bool PlayAdColonyVideo() {

		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		// A call that finds AdColony unconfigured only runs the setup and returns false. A later
		// call can then play a video.
		if(!adcolonyconfigured) {
			InitializeAdColony();
			return false;
		}

		if (ADCAdManager.IsVideoAvailableByZoneKey (ADCAdZone)) {
			adcolonyinterstitialhidden = false;
			Debug.Log ("Play AdColony Video");
			ADCAdManager.ShowVideoAdByZoneKey (ADCAdZone, false, false);
			return true;
		}
		else {
			Debug.Log ("Video Not Available");
			return false;
		}
	}
	
	void OnVideoFinished(bool ad_was_shown) {

		adcolonyinterstitialhidden = true;
	}
	
	void OnAvailabilityChange (bool availability, string zoneId)
	{
		adcolonyisvideoready = availability;
	}
	#endregion
	/// <summary>
	/// Both custom interstitial controllers are read without null checks, so both must exist when
	/// this is called.
	/// </summary>
	public bool isGoingToMarket() {
		return CustomAdsInterstitialController.current.isGoingToMarket() || CustomAdsOnlineInterstitial.current.isGoingToMarket();
	}
}
