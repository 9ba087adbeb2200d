/*
 * Opens social pages and the share flow for the ad controllers. For a page, it opens the native
 * app when an installed package name matches, then waits half a second. If the app never paused,
 * it falls back to the web page; OnApplicationPause records the pause in leftapp. Sharing logs in
 * through the Facebook manager first when needed, then shares from the login callback.
 */
using System;
using System.Collections;
using Facebook;
using UnityEngine;

public class SocialOpen : MonoBehaviour
{
	public static SocialOpen instance;

	private bool leftapp;

	private void Start()
	{
		// The static instance is set in Start, so calls made before any Start has run find it
		// unset.
		SocialOpen.instance = this;
	}

	public void OpenFacebookPage(string page)
	{
		// Keeps only the text after the last slash, so an entry ending in /12345 becomes 12345.
		if (page.Contains("fb:/"))
		{
			int slashIndex = page.LastIndexOf("/");
			page = page.Substring(slashIndex + 1);
		}
		base.StartCoroutine(this.OpenFacebook(page));
	}

	private IEnumerator OpenFacebook(string page)
	{
		string facebookApp = "fb://page/" + page;
		string facebookAddress = "https://www.facebook.com/" + page;
		this.leftapp = false;
		if (this.checkPackageAppIsPresent("facebook"))
		{
			Application.OpenURL(facebookApp);
		}
		// If the native app opened, the pause it caused has set leftapp by now, which skips the
		// web fallback.
		yield return new WaitForSeconds(0.5f);
		if (!this.leftapp)
		{
			Application.OpenURL(facebookAddress);
		}
		this.leftapp = false;
		yield break;
	}

	public void OpenTwitterPage(string page)
	{
		if (page.Contains("twitter"))
		{
			// Keeps only what follows the last '=', so an entry ending in screen_name=name becomes
			// name. With no '=' the whole string stays, because LastIndexOf returns -1.
			int equalsIndex = page.LastIndexOf("=");
			page = page.Substring(equalsIndex + 1);
		}
		base.StartCoroutine(this.OpenTwitter(page));
	}

	private IEnumerator OpenTwitter(string page)
	{
		string twitterApp = "twitter://user?screen_name=" + page;
		string twitterAddress = "https://www.twitter.com/" + page;
		this.leftapp = false;
		if (this.checkPackageAppIsPresent("twitter"))
		{
			Application.OpenURL(twitterApp);
		}
		yield return new WaitForSeconds(0.5f);
		if (!this.leftapp)
		{
			Application.OpenURL(twitterAddress);
		}
		this.leftapp = false;
		yield break;
	}

	public void OpenShareExperience()
	{
		if (!FB.IsLoggedIn)
		{
			Singleton<FacebookManager>.Instance.Login(new FacebookDelegate(this.LoginFBCallback));
		}
		else
		{
			this.ShareFacebook();
		}
	}

	private void ShareFacebook()
	{
		Singleton<FacebookManager>.Instance.FBShare(null);
	}

	private void LoginFBCallback(FBResult result)
	{
		Debug.Log("Logged in. ID: " + FB.UserId);
		// A failed login ends here without sharing; the log line above runs before this check.
		if (result.Error != null)
		{
			return;
		}
		if (FB.IsLoggedIn)
		{
			Singleton<FacebookManager>.Instance.UpdateLocalUserInfo();
			this.ShareFacebook();
		}
	}

	private bool checkPackageAppIsPresent(string package)
	{
		// Walks the Android installed-package list through JNI and returns true on the first
		// package name that contains the given text, so any package with 'facebook' anywhere in
		// its name counts.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
		AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", new object[]
		{
			0
		});
		int packageCount = installedPackages.Call<int>("size", new object[0]);
		for (int i = 0; i < packageCount; i++)
		{
			AndroidJavaObject packageInfo = installedPackages.Call<AndroidJavaObject>("get", new object[]
			{
				i
			});
			string packageName = packageInfo.Get<string>("packageName");
			if (packageName.Contains(package))
			{
				return true;
			}
		}
		return false;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Unity calls this on both pause and resume, and either one sets the flag.
		this.leftapp = true;
	}
}
