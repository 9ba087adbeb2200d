/*
 * Fetches a list of full-screen ads from a web service, downloads each image, and shows a randomly
 * chosen one with a close button. Awake keeps one instance alive across scenes and starts the
 * download coroutine. RequestInterstitial starts the download again when nothing is loaded, and
 * returns true only when it made an ad visible. OnGUI draws the ad while it is visible and passes
 * taps to ClickInterstitial, which routes them and hides the ad. The goingtomarket flag marks a
 * store tap, so callers can tell it apart from a plain close until the next scene loads.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class CustomAdsOnlineInterstitial : MonoBehaviour
{
	public string OnlineURL = "http://www.galviniagames.com/nXeWxTqEKzdGXsu9igQTjw/hQvvfikQw1cVuz4C78mwg/interstitials/interstitials.php";

	public string[] OnlineUrls;

	public Texture[] OnlineTextureAd;

	public Texture closebutton;

	public static CustomAdsOnlineInterstitial current;

	private int currentInterstitial;

	private bool init;

	/// <summary>
	/// True while the download coroutine runs, so a request does not start a second one.
	/// </summary>
	private bool isinitiating;

	private bool hidden = true;

	private bool goingtomarket;

	private void Awake()
	{
		if (current == null)
		{
			DontDestroyOnLoad(base.gameObject);
			current = this;
		}
		else if (current != this)
		{
			Destroy(base.gameObject);
			return;
		}
		this.init = false;
		base.StartCoroutine(this.InitAds());
	}

	private IEnumerator InitAds()
	{
		// Without a network the coroutine ends before isinitiating is set, so the next request
		// tries again.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield break;
		}
		this.isinitiating = true;
		if (this.init)
		{
			yield break;
		}
		WWWForm form = new WWWForm();
		form.AddField("platform", "android");
		// The reply must be JSON with numberOfItems and a banners array of name and url entries,
		// where name is the image's web address.
		WWW www = new WWW(this.OnlineURL, form);
		yield return www;
		if (www.error == null)
		{
			Debug.Log(www.text);
			string config = www.text;
			if (config == null || config.Length == 0)
			{
				this.isinitiating = false;
				yield break;
			}
			if (config[0] != '{')
			{
				this.isinitiating = false;
				yield break;
			}
			JSONNode adList = JSON.Parse(config);
			int numItems = adList["numberOfItems"].AsInt;
			this.OnlineUrls = new string[numItems];
			this.OnlineTextureAd = new Texture[numItems];
			for (int i = 0; i < numItems; i++)
			{
				Debug.Log(adList["banners"][i]["name"] + "   " + adList["banners"][i]["url"]);
				this.OnlineUrls[i] = adList["banners"][i]["url"];
				// Each image is awaited in turn; one failure drops the whole set and leaves init
				// false, so a later request starts over.
				WWW wwwimg = new WWW(adList["banners"][i]["name"]);
				yield return wwwimg;
				if (wwwimg.error == null)
				{
					this.OnlineTextureAd[i] = wwwimg.texture;
				}
				else
				{
					Debug.Log("Could not load online Interstitial Ads " + wwwimg.error);
					this.init = false;
					this.isinitiating = false;
					yield break;
				}
			}
			this.currentInterstitial = 0;
			this.init = true;
		}
		else
		{
			Debug.Log("Could not load online Interstitial Ads " + www.error);
			this.init = false;
			this.isinitiating = false;
		}
		this.isinitiating = false;
		yield break;
	}

	public bool RequestInterstitial()
	{
		// Cleared first so a flag left from an earlier store tap is not read as part of this
		// request.
		this.goingtomarket = false;
		// A false return covers both a download that has just been started and one that is still
		// running.
		if (!this.init && !this.isinitiating)
		{
			base.StartCoroutine(this.InitAds());
			return false;
		}
		if (!this.init)
		{
			return false;
		}
		// Any index from 0 to one less than the entry count can be picked, so the same ad may
		// repeat.
		this.currentInterstitial = UnityEngine.Random.Range(0, this.OnlineUrls.Length);
		this.Show();
		return true;
	}

	public void Show()
	{
		// Show also clears the store flag, so only a tap made after this point sets it.
		this.goingtomarket = false;
		if (this.hidden)
		{
			this.hidden = false;
		}
	}

	public void Hide()
	{
		if (!this.hidden)
		{
			this.hidden = true;
		}
	}

	public void ClickInterstitial()
	{
		Debug.Log("Opening: " + this.OnlineUrls[this.currentInterstitial] + "  " + this.OnlineUrls[this.currentInterstitial].Trim().ToUpper());
		// The entry is trimmed and upper-cased, so 'Store' and ' STORE ' both hide the ad and open
		// the market scene.
		if (this.OnlineUrls[this.currentInterstitial].Trim().ToUpper() == "STORE")
		{
			Debug.Log("Loading Market...");
			this.goingtomarket = true;
			ScenesController.returnToLevelSelection = true;
			this.Hide();
			Application.LoadLevel(ScenesController.MARKET_SCREEN);
		}
		else if (this.OnlineUrls[this.currentInterstitial].Trim().ToUpper() == "SHARE")
		{
			SocialOpen.instance.OpenShareExperience();
		}
		else if (this.OnlineUrls[this.currentInterstitial].Contains("fb:/"))
		{
			SocialOpen.instance.OpenFacebookPage(this.OnlineUrls[this.currentInterstitial]);
		}
		else if (this.OnlineUrls[this.currentInterstitial].Contains("twitter:/"))
		{
			SocialOpen.instance.OpenTwitterPage(this.OnlineUrls[this.currentInterstitial]);
		}
		else if (IsWebUrl(this.OnlineUrls[this.currentInterstitial]))
		{
			Application.OpenURL(this.OnlineUrls[this.currentInterstitial]);
		}
		this.Hide();
	}

	private static bool IsWebUrl(string url)
	{
		Uri uri;
		return Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	public bool isHidden()
	{
		return this.hidden;
	}

	public bool isGoingToMarket()
	{
		return this.goingtomarket;
	}

	// The store tap's scene change is done once a scene has loaded, so the flag does not outlive it.
	private void OnLevelWasLoaded()
	{
		this.goingtomarket = false;
	}

	private void OnGUI()
	{
		if (this.currentInterstitial >= this.OnlineTextureAd.Length || this.currentInterstitial < 0)
		{
			return;
		}
		if (this.OnlineTextureAd[this.currentInterstitial] == null)
		{
			return;
		}
		if (this.OnlineTextureAd[this.currentInterstitial].height <= 0)
		{
			return;
		}
		if (!this.hidden && this.init && this.OnlineTextureAd.Length > 0)
		{
			// The ad is a square 80% of the screen height, centred: on 1920x1080 it is 864 wide
			// with its top-left at (528, 108). The close button is 15% of the ad's size with its
			// top-left at (1348.8, 64.8), so it reaches further right and down past the ad's
			// corner than up and left.
			float adHeight = Screen.height * 0.8f;
			float adWidth = adHeight;
			if (this.GUIButtonTexture2D(new Rect(Screen.width / 2f - adWidth / 2f, Screen.height / 2f - adHeight / 2f, adWidth, adHeight), this.OnlineTextureAd[this.currentInterstitial]))
			{
				this.ClickInterstitial();
			}
			if (this.GUIButtonTexture2D(new Rect(Screen.width / 2f + adWidth / 2f - adWidth * 0.05f, Screen.height / 2f - adHeight / 2f - adHeight * 0.05f, adWidth * 0.15f, adHeight * 0.15f), this.closebutton))
			{
				this.Hide();
			}
		}
	}

	private bool GUIButtonTexture2D(Rect r, Texture t)
	{
		// Draws the image, then places an empty-text button over the same rect so the image is the
		// click target.
		GUI.DrawTexture(r, t);
		return GUI.Button(r, string.Empty, string.Empty);
	}
}
