/*
 * Shows a full-screen ad chosen from a list bundled as resources, and sends a tap on it to a store
 * scene, a share flow, a social page or an external link. Awake keeps one instance alive across
 * scenes and loads the list. RequestInterstitial picks a random entry and unhides it. OnGUI draws
 * it with a close button while it is visible, and a tap on it or on the close button hides it
 * again. The goingtomarket flag records a store tap, so callers can tell it apart from a plain
 * close until the next scene loads.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class CustomAdsInterstitialController : MonoBehaviour
{
	public string[] InternalUrl;

	public Texture[] InternalTextureAd;

	public Texture closebutton;

	public static CustomAdsInterstitialController current;

	private int currentBanner;

	private bool init;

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
			// Returning here means a duplicate never reloads the list or touches the shared
			// static.
			Destroy(base.gameObject);
			return;
		}
		this.init = false;
		this.InitAds();
	}

	/// <summary>
	/// Reads a JSON resource with a numberOfItems count and a banners array; each entry has a
	/// texture resource name and a target url. If the text does not start with '{' or any texture
	/// fails to load, init stays false, so a later request runs the whole load again.
	/// </summary>
	private void InitAds()
	{
		if (this.init)
		{
			return;
		}
		TextAsset textAsset = Resources.Load("InternalAds/Interstitial/android") as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		if (textAsset.text[0] != '{')
		{
			return;
		}
		JSONNode adList = JSON.Parse(textAsset.text);
		int numItems = adList["numberOfItems"].AsInt;
		this.InternalUrl = new string[numItems];
		this.InternalTextureAd = new Texture[numItems];
		for (int i = 0; i < numItems; i++)
		{
			Debug.Log(adList["banners"][i]["name"] + "   " + adList["banners"][i]["url"]);
			this.InternalUrl[i] = adList["banners"][i]["url"];
			this.InternalTextureAd[i] = (Resources.Load("InternalAds/Interstitial/" + adList["banners"][i]["name"], typeof(Texture)) as Texture);
			if (this.InternalTextureAd[i] == null)
			{
				return;
			}
		}
		this.currentBanner = 0;
		this.init = true;
	}

	public void RequestInterstitial()
	{
		this.goingtomarket = false;
		if (!this.init)
		{
			this.InitAds();
		}
		// Range with int bounds excludes the upper bound, so with 4 entries the index is 0 to 3.
		this.currentBanner = UnityEngine.Random.Range(0, this.InternalUrl.Length);
		this.Show();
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
		Debug.Log("Opening: " + this.InternalUrl[this.currentBanner] + "  " + this.InternalUrl[this.currentBanner].Trim().ToUpper());
		// The entry is trimmed and upper-cased before matching, so ' store ' also selects the
		// market scene. Entries that match none of the special forms are opened as a url.
		if (this.InternalUrl[this.currentBanner].Trim().ToUpper() == "STORE")
		{
			Debug.Log("Loading Market...");
			this.goingtomarket = true;
			ScenesController.returnToLevelSelection = true;
			this.Hide();
			Application.LoadLevel(ScenesController.MARKET_SCREEN);
		}
		else if (this.InternalUrl[this.currentBanner].Trim().ToUpper() == "SHARE")
		{
			SocialOpen.instance.OpenShareExperience();
		}
		else if (this.InternalUrl[this.currentBanner].Contains("fb:/"))
		{
			SocialOpen.instance.OpenFacebookPage(this.InternalUrl[this.currentBanner]);
		}
		else if (this.InternalUrl[this.currentBanner].Contains("twitter:/"))
		{
			SocialOpen.instance.OpenTwitterPage(this.InternalUrl[this.currentBanner]);
		}
		else
		{
			Application.OpenURL(this.InternalUrl[this.currentBanner]);
		}
		this.Hide();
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
		// These checks keep the index inside the texture array and skip drawing when the chosen
		// texture is missing or has no height.
		if (this.currentBanner >= this.InternalTextureAd.Length || this.currentBanner < 0)
		{
			return;
		}
		if (this.InternalTextureAd[this.currentBanner] == null)
		{
			return;
		}
		if (this.InternalTextureAd[this.currentBanner].height <= 0)
		{
			return;
		}
		if (!this.hidden && this.init && this.InternalTextureAd.Length > 0)
		{
			// The ad is a square 80% of the screen height, centred: on 1920x1080 it is 864 wide
			// with its top-left at (528, 108). The close button is a tenth of that size, centred
			// on the ad's top-right corner, with its top-left at (1348.8, 64.8).
			float adHeight = Screen.height * 0.8f;
			float adWidth = adHeight;
			if (this.GUIButtonTexture2D(new Rect(Screen.width / 2f - adWidth / 2f, Screen.height / 2f - adHeight / 2f, adWidth, adHeight), this.InternalTextureAd[this.currentBanner]))
			{
				this.ClickBanner();
			}
			if (this.GUIButtonTexture2D(new Rect(Screen.width / 2f + adWidth / 2f - adWidth * 0.05f, Screen.height / 2f - adHeight / 2f - adHeight * 0.05f, adWidth * 0.1f, adHeight * 0.1f), this.closebutton))
			{
				this.Hide();
			}
		}
	}

	private bool GUIButtonTexture2D(Rect r, Texture t)
	{
		// Draws the texture, then lays an empty-text button over the same rect so the image itself
		// is the click target; the button's result is returned.
		GUI.DrawTexture(r, t);
		return GUI.Button(r, string.Empty, string.Empty);
	}
}
