/*
 * Keeps one AdMob banner and one interstitial alive across scenes. Each is loaded with a request
 * built from a stored age and gender. The banner stays hidden until ShowBanner runs, and both
 * Update and the load callback hide it again while bannerhidden is set. Each shown ad starts an
 * unscaled-time coroutine (30 s for the banner, 15 s for the interstitial) that destroys it and
 * requests a fresh one through InitBanner or InitInterstitial. The load callbacks set bannerinit
 * and interstitialinit, which ShowBanner and ShowInterstitial read before showing anything.
 */
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobBannerController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake. Later instances destroy themselves in Awake, so the rest
	/// of the game reaches these ads through this field.
	/// </summary>
	public static AdMobBannerController current;
	BannerView bannerView;
	InterstitialAd interstitial;
	public bool testmode;
	bool interstitialinit = false;
	bool bannerinit = false;
	bool invokedDestroy = false;
	bool invokedinterDestroy = false;
	float lastRequestTime;
	bool interstitialhidden = true;
	bool bannerhidden = true;
	
	
	// calls for init
	void Awake() {
		if (current == null)
		{
			DontDestroyOnLoad(gameObject);
			current = this;
		}
		else if (current != this)
		{
			Destroy(gameObject);
			return;
		}
		// Only the surviving instance gets here. The return above keeps a duplicate from creating
		// a second banner and interstitial.
		InitBanner ();
		InitInterstitial ();
		HideAll ();

	}

	/// <summary>
	/// The object survives scene loads, so a banner shown in the previous scene is hidden here
	/// after each load.
	/// </summary>
	void OnLevelWasLoaded() {
		HideAll ();
	}

	/// <summary>
	/// While the banner is loaded and meant to be hidden, it is hidden again every frame, which
	/// covers a freshly loaded view that has just shown itself.
	/// </summary>
	void Update() {
		if (bannerinit) {
			if(bannerhidden) {
				if(bannerView != null)
					bannerView.Hide();
			}
		}
	}

	/// <summary>
	/// bannerinit stays false until HandleAdLoaded fires, so ShowBanner will not show the new
	/// banner before it has loaded.
	/// </summary>
	void InitBanner() {
		bannerinit = false;
		bannerhidden = true;
		invokedDestroy = false;
		RequestBanner ();
	}
	
	void InitInterstitial() {
		interstitialhidden = true;
		interstitialinit = false;
		invokedinterDestroy = false;
		RequestInterstitial ();
	}

	public void RequestBanner()
	{
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		if (testmode)
			adUnitId = "ca-app-pub-3940256099942544/6300978111";

		// Clean up banner ad before creating a new one.
		if (bannerView != null) {
			bannerView.Hide();
			bannerView.Destroy();
		}

		// Create a 320x50 banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		lastRequestTime = Time.unscaledTime;
		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
		// Hidden straight after the load call, so each new banner stays out of sight until
		// ShowBanner is called.
		bannerView.Hide ();
	}


	// hide all / call
	public void HideBanner() {
		if(bannerView!=null)
			bannerView.Hide ();
		// The flag is set even when no view exists, so Update and HandleAdLoaded will hide
		// whatever banner loads next.
		bannerhidden = true;
	}
	
	public void HideAll() {
		HideBanner ();
	}

	// init int / call
	void RequestInterstitial()
	{
		string adUnitId = "ca-app-pub-0000000000000000/1111111111";
		// Initialize an interstitial ad.
		interstitial = new InterstitialAd(adUnitId);
		
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}


	/// <summary>
	/// Both ad types share this request, which combines values read through CryptoPlayerPrefs with
	/// a fixed keyword list and a simulator test device.
	/// </summary>
	AdRequest createAdRequest() {
		Gender fbgender;
		DateTime fbbirthday;
		bool ischildrendirected;
		
		int minage = CryptoPlayerPrefs.GetInt ("FB_MIN_AGE", 0);
		
		// A stored minimum age under 13 tags the request as child-directed. A missing value reads
		// as 0, which sets the tag too.
		ischildrendirected = minage < 13;
		
		// Only the birth year carries data: the current year minus the stored age, so an age of 20
		// gives a year 20 before now. Because the integer Random.Range excludes its upper bound,
		// the month is drawn from 1 through 11 and the day from 1 through 27.
		fbbirthday = new DateTime (System.DateTime.Now.Year-minage,UnityEngine.Random.Range(1,12),UnityEngine.Random.Range(1,28));
		
		string fbgenderstring = CryptoPlayerPrefs.GetString ("FB_GENDER", string.Empty);
		
		// Matching is case-insensitive, so "MALE" maps to Gender.Male. A missing key reads as an
		// empty string and falls to Unknown.
		switch(fbgenderstring.ToLower()) {
		case "male":
			fbgender = Gender.Male;
			break;
		case "female":
			fbgender = Gender.Female;
			break;
		default:
			fbgender = Gender.Unknown;
			break;
		}
		
		return new AdRequest.Builder ().AddTestDevice ("SIMULATOR").AddKeyword ("game").AddKeyword ("unity").AddKeyword ("water").AddKeyword ("ring").AddKeyword ("puzzle").SetGender(fbgender).SetBirthday(fbbirthday).TagForChildDirectedTreatment(ischildrendirected).Build ();
	}
   

	// show inter / call
	public bool ShowInterstitial()
	{
		// ShowInterstitial returns true only when a loaded interstitial was shown. With no network
		// or with testmode on, it returns false before touching the ad.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		if (testmode)
			return false;

		if (interstitial == null && !interstitialinit)
			return false;

		if (interstitial.IsLoaded()) {
			interstitial.Show();
			// Only one refresh timer runs at a time. Fifteen seconds after the first show the ad
			// is destroyed and reloaded, and the flag is cleared there.
			if(!invokedinterDestroy) {
				invokedinterDestroy=true;
				StartCoroutine(DestroyInterstitial(15f));
			}
			interstitialhidden = false;
			return true;
		}
		else {
			Debug.Log("Interstitial is not ready yet.");
			interstitialhidden = true;
			return false;
		}
	}
	// show banner
	public bool ShowBanner() {

		// ShowBanner returns true only when the banner was made visible. If the banner has not
		// loaded, it starts a new request and returns false, so callers fall back to another
		// source.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		if (bannerView == null)
			return false;

		if (!bannerinit) {
			InitBanner ();
			bannerhidden = true;
			return false;
						}
		lastRequestTime = Time.unscaledTime;
		bannerView.Show ();
		// Each show restarts the timer. The running DestroyBanner can be stopped by name because
		// it was started by name below, and then a new 30-second timer begins.
		if (invokedDestroy) {
			StopCoroutine ("DestroyBanner");
			invokedDestroy = false;
		}

		if (!invokedDestroy) {
			invokedDestroy = true;
			StartCoroutine ("DestroyBanner", 30f);
		}

	   
		bannerhidden = false;
		return true;
	}

	/// <summary>
	/// Counts unscaled time, so the wait still runs while timeScale is 0, and then replaces the
	/// banner. InitBanner already clears invokedDestroy, so the last line repeats it.
	/// </summary>
	IEnumerator DestroyBanner(float secs) {

		float timeDestroycalled = Time.unscaledTime;
		while(Time.unscaledTime - timeDestroycalled < secs)
			yield return null;


		if (bannerView != null) {
			bannerView.Hide ();
			bannerView.Destroy ();
		}
		InitBanner ();
		invokedDestroy = false;
	}

	/// <summary>
	/// Same wait as DestroyBanner, 15 seconds as started by ShowInterstitial, followed by a new
	/// interstitial load.
	/// </summary>
	IEnumerator DestroyInterstitial(float secs) {
		float timeDestroycalled = Time.unscaledTime;
		while(Time.unscaledTime - timeDestroycalled < secs)
			yield return null;
		if (interstitial != null) {
			interstitial.Destroy ();
		}
		InitInterstitial ();
		invokedinterDestroy = false;
	}

	/// <summary>
	/// Cleared when ShowInterstitial shows an ad, and set again when the ad starts closing or was
	/// not ready. AdsController combines this value with its other sources.
	/// </summary>
	public bool isInterstitialHidden() {
		return interstitialhidden;
	}

	#region Banner callback handlers

	
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		// Marks the banner as showable. If a hide was asked for before loading finished, the
		// loaded view is hidden now.
		bannerinit = true;
		if (bannerhidden) {
			HideBanner ();
		}
		MonoBehaviour.print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// A failed load leaves bannerinit false, so the next ShowBanner call starts a new request
		// instead of showing.
		bannerinit = false;
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " 
		                    + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}
   #endregion

	#region Interstials callback handlers
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		interstitialinit = true;
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		interstitialinit = false;
		MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{

		MonoBehaviour.print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		// Hidden is reported on closing rather than closed, so isInterstitialHidden turns true as
		// soon as the ad starts to go away.
		interstitialhidden = true;
		MonoBehaviour.print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{

		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}
	#endregion
}
