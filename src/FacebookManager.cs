using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// Persistent wrapper over the Facebook SDK: init, login, the user's gender and minimum age (kept
/// for the ad requests) and the feed shares. Later copies destroy themselves, so the init state
/// survives scene loads.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	public bool isInit = false;
	public bool hasTriedFBShare = false;

	/// <summary>
	/// Permissions asked at login: the public profile for gender and age range, and posting for
	/// the shares.
	/// </summary>
	public string loginScope = "public_profile,publish_actions";

	// What FBShare(callback) posts; the level shares give their own name, caption and description.
	public string shareLink = string.Empty;
	public string sharePicture = string.Empty;
	public string shareName = string.Empty;
	public string shareCaption = string.Empty;
	public string shareDescription = string.Empty;

	protected override void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// isInit is set before the caller's delegate runs, so the caller can rely on it there.
	/// </summary>
	public void CallFBInit(InitDelegate onInitComplete)
	{
		FB.Init(delegate {
			isInit = true;
			if(onInitComplete != null)
			{
				onInitComplete();
			}
		});
	}

	/// <summary>
	/// A user already logged in gets the answer at once, without a new login dialog.
	/// </summary>
	public void Login(FacebookDelegate callback)
	{
		if(FB.IsLoggedIn)
		{
			if(callback != null)
			{
				callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + FB.UserId + "\"}"));
			}
			return;
		}
		FB.Login(loginScope, callback);
	}

	/// <summary>
	/// Asks for the user's gender and age range and keeps them in FB_GENDER ("male" or "female")
	/// and FB_MIN_AGE, which AdMobBannerController reads for its ad requests.
	/// </summary>
	public void UpdateLocalUserInfo()
	{
		FB.API("/me?fields=gender,age_range", HttpMethod.GET, LocalUserInfoCallback);
	}

	private void LocalUserInfoCallback(FBResult result)
	{
		if(result == null || result.Error != null || string.IsNullOrEmpty(result.Text))
		{
			Debug.Log("Could not read the Facebook user info: " + (result != null ? result.Error : "no answer"));
			return;
		}

		Dictionary<string, object> me = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if(me == null)
		{
			return;
		}

		object gender;
		if(me.TryGetValue("gender", out gender) && gender is string)
		{
			CryptoPlayerPrefs.SetString("FB_GENDER", (string)gender);
		}

		// age_range holds "min" and, for minors, "max"; only the minimum is kept.
		object ageRange;
		object minAge;
		if(me.TryGetValue("age_range", out ageRange) && ageRange is Dictionary<string, object>
			&& ((Dictionary<string, object>)ageRange).TryGetValue("min", out minAge) && minAge != null)
		{
			CryptoPlayerPrefs.SetInt("FB_MIN_AGE", System.Convert.ToInt32(minAge));
		}
	}

	public void FBShare(FacebookDelegate callback)
	{
		FBShare(shareName, shareCaption, shareDescription, callback);
	}

	/// <summary>
	/// Opens the feed dialog; the callback gets its answer, where a cancelled dialog answers
	/// {"cancelled":true}.
	/// </summary>
	public void FBShare(string name, string caption, string description, FacebookDelegate callback)
	{
		FB.Feed(
			link: shareLink,
			linkName: name,
			linkCaption: caption,
			linkDescription: description,
			picture: sharePicture,
			callback: callback
			);
	}
}
