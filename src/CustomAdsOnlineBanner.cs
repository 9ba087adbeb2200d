/*
 * Fetches a list of banner ads from a web service, downloads each image, and shows one at a time
 * along the bottom of the screen with tap handling. Awake keeps one instance alive across scenes
 * and starts the download coroutine. RequestBanner starts the download again when nothing is
 * loaded; once the list is loaded, it limits how often the shown banner changes. OnGUI draws the
 * current banner while it is visible and ClickBanner routes a tap. Each scene load hides the
 * banner, so callers must request it again.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class CustomAdsOnlineBanner : MonoBehaviour
{
	public string OnlineURL = "http://www.galviniagames.com/nXeWxTqEKzdGXsu9igQTjw/hQvvfikQw1cVuz4C78mwg/banners/banners.php";

	public string[] OnlineUrls;

	public Texture[] OnlineTextureAd;

	public static CustomAdsOnlineBanner current;

	private int currentBanner;

	private bool init;

	private bool hidden = true;

	/// <summary>
	/// Starting 200 seconds in the past makes the first 30-second check pass as soon as loading is
	/// done.
	/// </summary>
	private float lastRequestTime = -200f;

	/// <summary>
	/// Number of RequestBanner calls that must build up before the banner may change.
	/// </summary>
	private int reqInterval = 3;

	private int requests;

	private bool forced;

	/// <summary>
	/// True while the download coroutine runs, so RequestBanner does not start a second one.
	/// </summary>
	private bool isinitiating;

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

	private void OnLevelWasLoaded()
	{
		this.Hide();
	}

	private IEnumerator InitAds()
	{
		// Without a network the coroutine ends before isinitiating is set, so the next
		// RequestBanner tries again.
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
		// Posts the platform field and waits for the reply. The reply must be JSON with
		// numberOfItems and a banners array of name and url entries, where name is the image's web
		// address.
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
				// Images are fetched one after another; a single failed download drops the whole
				// set and leaves init false.
				WWW wwwimg = new WWW(adList["banners"][i]["name"]);
				yield return wwwimg;
				if (wwwimg.error == null)
				{
					this.OnlineTextureAd[i] = wwwimg.texture;
				}
				else
				{
					Debug.Log("Could not load online Banner Ads " + wwwimg.error);
					this.init = false;
					this.isinitiating = false;
					yield break;
				}
			}
			this.currentBanner = 0;
			this.init = true;
		}
		else
		{
			Debug.Log("Could not load online Banner Ads " + www.error);
			this.init = false;
			this.isinitiating = false;
		}
		this.isinitiating = false;
		yield break;
	}

	public bool RequestBanner()
	{
		// Every call counts, including calls made before the list has loaded.
		this.requests++;
		if (!this.init && !this.isinitiating)
		{
			base.StartCoroutine(this.InitAds());
			return false;
		}
		if (!this.init)
		{
			return false;
		}
		// The banner changes only after more than 30 unscaled seconds and once three calls have
		// built up or ForceAd was called. For example, the first two calls just show the current
		// banner and return false, and the third picks a new one and returns true. Unscaled time
		// keeps the timer running while the game is paused.
		if (Time.unscaledTime - this.lastRequestTime > 30f)
		{
			if (this.requests >= this.reqInterval || this.forced)
			{
				this.requests = 0;
				this.lastRequestTime = Time.unscaledTime;
				this.currentBanner = UnityEngine.Random.Range(0, this.OnlineUrls.Length);
				this.forced = false;
				this.Show();
				return true;
			}
		}
		// Otherwise the current banner stays on screen, and false tells the caller that no new
		// banner was chosen.
		this.Show();
		return false;
	}

	public void Show()
	{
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

	public void ClickBanner()
	{
		Debug.Log("Opening: " + this.OnlineUrls[this.currentBanner] + "  " + this.OnlineUrls[this.currentBanner].Trim().ToUpper());
		if (this.OnlineUrls[this.currentBanner].Trim().ToUpper() == "STORE")
		{
			Debug.Log("Loading Market...");
			ScenesController.returnToLevelSelection = true;
			Application.LoadLevel(ScenesController.MARKET_SCREEN);
		}
		else if (this.OnlineUrls[this.currentBanner].Trim().ToUpper() == "SHARE")
		{
			SocialOpen.instance.OpenShareExperience();
		}
		else if (this.OnlineUrls[this.currentBanner].Contains("fb:/"))
		{
			SocialOpen.instance.OpenFacebookPage(this.OnlineUrls[this.currentBanner]);
		}
		else if (this.OnlineUrls[this.currentBanner].Contains("twitter:/"))
		{
			SocialOpen.instance.OpenTwitterPage(this.OnlineUrls[this.currentBanner]);
		}
		else if (IsWebUrl(this.OnlineUrls[this.currentBanner]))
		{
			Application.OpenURL(this.OnlineUrls[this.currentBanner]);
		}
		this.Hide();
	}

	private static bool IsWebUrl(string url)
	{
		Uri uri;
		// The url is trimmed, then must be an absolute address whose scheme is http or https.
		return Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	/// <summary>
	/// Lets the next eligible RequestBanner change the banner without waiting for three calls; the
	/// 30-second gap still applies.
	/// </summary>
	public void ForceAd()
	{
		this.forced = true;
	}

	public bool isHidden()
	{
		return this.hidden;
	}

	private void OnGUI()
	{
		if (this.currentBanner >= this.OnlineTextureAd.Length || this.currentBanner < 0)
		{
			return;
		}
		if (this.OnlineTextureAd[this.currentBanner] == null)
		{
			return;
		}
		if (this.OnlineTextureAd[this.currentBanner].height <= 0)
		{
			return;
		}
		if (!this.hidden && this.init && this.OnlineTextureAd.Length > 0)
		{
			// The banner is 10% of the screen height tall and 10.24 times as wide, centred on the
			// bottom edge. On 1920x1080 it is 1105.92 by 108, with its top-left at (407.04, 972).
			float bannerHeight = Screen.height * 0.1f;
			float bannerWidth = bannerHeight * 10.24f;
			if (this.GUIButtonTexture2D(new Rect(Screen.width / 2f - bannerWidth / 2f, Screen.height - bannerHeight, bannerWidth, bannerHeight), this.OnlineTextureAd[this.currentBanner]))
			{
				this.ClickBanner();
			}
		}
	}

	private bool GUIButtonTexture2D(Rect r, Texture t)
	{
		GUI.DrawTexture(r, t);
		return GUI.Button(r, string.Empty, string.Empty);
	}
}
