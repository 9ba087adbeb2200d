/*
 * Wraps Unity Ads video interstitials behind the same request, hide and isHidden calls as the
 * custom controllers. Awake keeps one instance alive across scenes and initializes the service.
 * RequestInterstitial initializes again instead of showing whenever the service is not ready, the
 * last show failed, or an ad is still playing. The show callback then updates hidden and failed.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsInterstateController : MonoBehaviour
{
	public bool testmode;

	public static UnityAdsInterstateController current;

	private bool init;

	private bool hidden = true;

	private bool failed;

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
		this.Init();
	}

	/// <summary>
	/// An ad still showing after a scene load resets the state and starts initialization again.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		if (Advertisement.isInitialized && Advertisement.isShowing)
		{
			this.hidden = true;
			this.init = false;
			this.Init();
			return;
		}
	}

	private void Init()
	{
		if (Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", this.testmode);
		}
		else
		{
			this.init = false;
			this.hidden = true;
			return;
		}
		this.hidden = true;
		this.init = true;
	}

	public bool RequestInterstitial()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		// Any of these states runs Init and clears failed, so the next call can try to show an ad.
		if (!this.init || !Advertisement.isInitialized || this.failed || Advertisement.isShowing)
		{
			this.Init();
			this.hidden = true;
			this.failed = false;
			return false;
		}
		if (Advertisement.isReady(null))
		{
			this.hidden = false;
			this.failed = false;
			ShowOptions showOptions = new ShowOptions();
			showOptions.pause = true;
			// The game is paused while the ad plays. On a Failed result, failed stays set until
			// the next request clears it.
			showOptions.resultCallback = delegate(ShowResult result)
			{
				Debug.Log(result.ToString());
				if (result == ShowResult.Failed)
				{
					this.failed = true;
					this.hidden = true;
				}
				else
				{
					this.hidden = !Advertisement.isShowing;
					this.ResultCallBackFunc(result.ToString());
				}
			};
			Advertisement.Show(null, showOptions);
		}
		else
		{
			return false;
		}
		// The callback may run after Show returns, so true only means no failure had been recorded
		// yet.
		return !this.failed;
	}

	public void Hide()
	{
		this.hidden = true;
	}

	public bool LastRequestFailed()
	{
		return this.failed;
	}

	private void ResultCallBackFunc(string result)
	{
		Debug.Log(result);
		this.hidden = true;
	}

	public bool isHidden()
	{
		// A failed show counts as hidden.
		return this.failed || this.hidden;
	}
}
