/*
 * Drives a level-select panel that offers a Facebook share and a market button. Awake wires the
 * share button at once if the FacebookManager singleton is initialised; otherwise it hides the
 * button and requests init, and OnInitComplete shows and wires it. A share click logs in first
 * when needed, then calls FBShare. ShareCallback stores FacebookAlreadyShared, blocks further
 * clicks and reloads the area selection scene.
 */
using Facebook;
using UnityEngine;

public class LevelSelectNeedsFacebookShareMsg : MonoBehaviour
{
	private GUI3DText gui3DText;

	public GUI3DItem facebookShareButton;
	public GUI3DItem rateUsButton;
	public GUI3DItem marketButton;

	public GameObject rateObject;

	/// <summary>
	/// Set only after a completed share; after that, share clicks are ignored until the scene
	/// reloads.
	/// </summary>
	bool clickedShare = false;

    private void Awake () 
	{
		
		gui3DText = GetComponentInChildren<GUI3DText>();
		if (Singleton<FacebookManager>.Instance.isInit) 
		{
			facebookShareButton.SetInputClickListener(StartFBShare);
		}
		else
		{
			facebookShareButton.gameObject.SetActive(false);
			Singleton<FacebookManager>.Instance.CallFBInit(OnInitComplete);
		}
        marketButton.SetInputClickListener(GoToMarket);
    }

	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed. Is user logged in? " + FB.IsLoggedIn);
		Singleton<FacebookManager>.Instance.isInit = true;
		// A destroyed Unity object compares equal to null, so this guards a callback that arrives
		// after the panel is gone.
		if (facebookShareButton != null) 
		{
			facebookShareButton.gameObject.SetActive (true);
			facebookShareButton.SetInputClickListener(StartFBShare);
		}
	}

	// Use this for initialization
	private void Start () 
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}

    protected void GoToMarket(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        // The static flag is set before the load call, so it is already in place when the market
        // scene starts.
        ScenesController.returnToLevelSelection = true;
        Application.LoadLevel(ScenesController.MARKET_SCREEN);
    }

    protected void StartRate(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        GlobalSoundsController.PlayButtonSound();
        PlayerPrefs.SetInt("_RateMyApp_forceShow", 1);
        rateObject.SetActive(true);
    }

    protected void StartFBShare(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        if (clickedShare)
            return;
        // game menu button sound
        GlobalSoundsController.PlayButtonSound();

		Debug.Log("Trying to Share");
		// If a share was already tried this session, the shared flag is written at once, before
		// login or sharing runs.
		if (Singleton<FacebookManager>.Instance.hasTriedFBShare) 
		{
			CryptoPlayerPrefs.SetInt("FacebookAlreadyShared", SupportMethods.BoolToInt(true));
			Debug.Log("Shared de mentiritas");
		}
        if (!FB.IsLoggedIn)
        {
            Singleton<FacebookManager>.Instance.Login(LoginFacebookCallback);
        }
        else
        {
			ShareFacebook();
        }
    }

    private void LoginFacebookCallback(FBResult result)
    {
        Debug.Log("Logged in. ID: " + FB.UserId);

        // An error ends the flow, and so does a result with no error where the user is still not
        // logged in.
        if (result.Error != null)
        {
            Debug.LogError("Share For Level FB error:" + result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            Singleton<FacebookManager>.Instance.UpdateLocalUserInfo();

            ShareFacebook();
        }
    }

    private void ShareFacebook()
    {
        // game play button sound
        GlobalSoundsController.PlayButtonSound();
		Debug.Log("Trying to share in Facebook");
		Singleton<FacebookManager>.Instance.FBShare(ShareCallback); 
    }

    private void ShareCallback(FBResult result)
    {
        if(result == null){
            Debug.LogWarning("FB Share results is null.");
            return;
        }

        if(result.Error != null){
            Debug.LogError("FB Sharing had error: "+result.Error);
            return;
        }

        if(result.Text == null){
            Debug.LogWarning("FB Share result received but had empty response.");
            return;
        }

        // Only this exact text counts as a cancellation; any other non-null text is treated as a
        // completed share.
        if(result.Text == "{\"cancelled\":true}"){
            Debug.LogWarning("FB Sharing was cancelled.");
            return;
        }

        Debug.LogWarning("Response: " + result.Text);

		CryptoPlayerPrefs.SetInt("FacebookAlreadyShared", SupportMethods.BoolToInt(true));
		Debug.Log ("Shared");
		clickedShare = true;
		Singleton<FacebookManager> .Instance.hasTriedFBShare = true;
		// The reload goes through Invoke, so it runs 0.2 seconds after this callback.
		Invoke ("RechargeLevel", 0.2f);
    }
	void RechargeLevel()
	{
		Application.LoadLevel("LevelGroupSelection");
	}
}
