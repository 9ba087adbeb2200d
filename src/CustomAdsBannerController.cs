using SimpleJSON;
using UnityEngine;

/// <summary>
/// Offline house banner at the bottom of the screen: its list and images ship in the game's
/// resources (InternalAds/Banner), so it is the banner left when no network source answers. One
/// instance persists across scenes.
/// </summary>
public class CustomAdsBannerController : MonoBehaviour
{
	public string[] InternalUrl;

	public Texture[] InternalTextureAd;

	public static CustomAdsBannerController current;

	private int currentBanner;

	private bool init;

	private bool hidden = true;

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
		this.InitAds();
	}

	/// <summary>
	/// The instance outlives scenes, so the banner is hidden on each load until requested again.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		this.Hide();
	}

	/// <summary>
	/// Same list format as the house interstitials: numberOfItems, then banners with the image's
	/// resource name and the url the click opens. A missing image leaves init false.
	/// </summary>
	private void InitAds()
	{
		if (this.init)
		{
			return;
		}
		TextAsset textAsset = Resources.Load("InternalAds/Banner/android") as TextAsset;
		if (textAsset == null || textAsset.text.Length == 0 || textAsset.text[0] != '{')
		{
			return;
		}
		JSONNode adList = JSON.Parse(textAsset.text);
		int numItems = adList["numberOfItems"].AsInt;
		this.InternalUrl = new string[numItems];
		this.InternalTextureAd = new Texture[numItems];
		for (int i = 0; i < numItems; i++)
		{
			this.InternalUrl[i] = adList["banners"][i]["url"];
			this.InternalTextureAd[i] = (Resources.Load("InternalAds/Banner/" + adList["banners"][i]["name"], typeof(Texture)) as Texture);
			if (this.InternalTextureAd[i] == null)
			{
				return;
			}
		}
		this.currentBanner = 0;
		this.init = true;
	}

	/// <summary>
	/// Picks one of the house banners at random and shows it. Returns false when the list could
	/// not be loaded, and nothing is shown.
	/// </summary>
	public bool RequestBanner()
	{
		if (!this.init)
		{
			this.InitAds();
		}
		if (!this.init || this.InternalUrl.Length == 0)
		{
			return false;
		}
		this.currentBanner = UnityEngine.Random.Range(0, this.InternalUrl.Length);
		this.Show();
		return true;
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

	/// <summary>
	/// Same targets as the house interstitial: STORE, SHARE, fb:/ and twitter:/ pages, else the
	/// url itself.
	/// </summary>
	public void ClickBanner()
	{
		string url = this.InternalUrl[this.currentBanner];
		Debug.Log("Opening: " + url + "  " + url.Trim().ToUpper());
		if (url.Trim().ToUpper() == "STORE")
		{
			Debug.Log("Loading Market...");
			ScenesController.returnToLevelSelection = true;
			Application.LoadLevel(ScenesController.MARKET_SCREEN);
		}
		else if (url.Trim().ToUpper() == "SHARE")
		{
			SocialOpen.instance.OpenShareExperience();
		}
		else if (url.Contains("fb:/"))
		{
			SocialOpen.instance.OpenFacebookPage(url);
		}
		else if (url.Contains("twitter:/"))
		{
			SocialOpen.instance.OpenTwitterPage(url);
		}
		else
		{
			Application.OpenURL(url);
		}
		this.Hide();
	}

	private void OnGUI()
	{
		if (this.hidden || !this.init || this.currentBanner >= this.InternalTextureAd.Length || this.currentBanner < 0)
		{
			return;
		}
		Texture texture = this.InternalTextureAd[this.currentBanner];
		if (texture == null || texture.height <= 0)
		{
			return;
		}
		// Bottom strip as the online banner: height 10% of the screen and width 10.24 times that,
		// centred on the bottom edge.
		float bannerHeight = Screen.height * 0.1f;
		float bannerWidth = bannerHeight * 10.24f;
		Rect bannerRect = new Rect(Screen.width / 2f - bannerWidth / 2f, Screen.height - bannerHeight, bannerWidth, bannerHeight);
		GUI.DrawTexture(bannerRect, texture);
		if (GUI.Button(bannerRect, string.Empty, string.Empty))
		{
			this.ClickBanner();
		}
	}
}
