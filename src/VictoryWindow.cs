/*
 * The level-complete window. It shows earned and unearned stars and a title chosen by star count,
 * and offers a Facebook share when the Facebook manager is initialised. On Next it moves the kept
 * level data to the next level, waits on an interstitial ad and loads the next scene. The level's
 * saved completion flag and time are read at Start and later compared with the finished run to
 * choose the share story.
 */
using UnityEngine;
using System.Collections;

public class VictoryWindow : EndLevelWindow {
	
	/// <summary>
	/// The kind of result the share reports: a first completion, a time no better than before, or a
	/// time that beats it.
	/// </summary>
	private enum VictoryDetails {
		FIRST_TIME = 0,
		UNDERSCORE,
		OVERSCORE
	}
	
	VictoryDetails victoryDetails;
	
	/// <summary>
	/// interstitialisrequested blocks a second ad request while one is pending; breakinterstitial
	/// lets a later Next tap end the wait early.
	/// </summary>
	private bool interstitialisrequested;
	private bool breakinterstitial;
	
	public GameObject starOff1;
	public GameObject starOff2;
	public GameObject starOff3;
	public GUI3DItem	facebookShareButton;
	public GUI3DItem	nextButton;
	
	public AudioClip oneStarJingle;
	public AudioClip twoStarsJingle;
	public AudioClip threeStarsJingle;
	
	bool previousWasCompleted;
	float previousTime = -1;
	
	void OnEnable(){
		GameObject.Find("TitleObject").GetComponent<TitleSelector>().SelectTitle(CalculateStars());		
	}

	public override void Start () {
		base.Start();
		
		LevelDataController lvlData = FindObjectOfType(typeof(LevelDataController)) as LevelDataController;
		if (lvlData){
			int levelNumber = lvlData.data.number;
			previousWasCompleted = SaveLoadController.levels[levelNumber].complete;
			previousTime = SaveLoadController.levels[levelNumber].time;
		}
		
		nextButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(NextLevel));
		if (FacebookManager.Instance.isInit){
			facebookShareButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(ShareEndLevel));
		}
		else{
			// Without an initialised Facebook manager, the share button is removed entirely.
			Destroy(facebookShareButton.gameObject);
		}
	}
	
	protected void ShareEndLevel( GUI3DItem item, ScreenInput touch, Vector3 touch3D ){
		GlobalSoundsController.PlayButtonSound();
		Debug.Log("Trying to Share");
		// When the player is not logged in, sharing continues from the login callback, and only if
		// login succeeds with no error.
		if (!FB.IsLoggedIn){
			FacebookManager.Instance.Login(LoginFacebookCallback);
		}
		else{
			ShareResults();
		}
	}
	
    private void LoginFacebookCallback(FBResult result)
    {
        Debug.Log ("Logged in. ID: " + FB.UserId);
		if (result.Error != null) { return; }
        if (FB.IsLoggedIn){
			FacebookManager.Instance.UpdateLocalUserInfo();
			ShareResults();
		}
	}
	
	private void ShareResults(){
		Debug.Log ("Shared");
		int levelNumber = levelData.data.number;
		Debug.Log("Level: " + levelNumber + ". Previous: " + previousWasCompleted + ". Current: " + levelData.data.complete);
		
		if ( !previousWasCompleted && levelData.data.complete){
			victoryDetails = VictoryDetails.FIRST_TIME;
		}
		else if (previousTime <= levelData.data.time){
		    victoryDetails = VictoryDetails.UNDERSCORE; //UNDERSCORED
		}
		else if (previousTime > levelData.data.time){
		    victoryDetails = VictoryDetails.OVERSCORE; //OVERSCORED
		}
		
		string story = string.Empty;
		int stars = CalculateStars();
		switch(victoryDetails){
			case VictoryDetails.FIRST_TIME: story = "I just beat this level for the first time!"; break;
			case VictoryDetails.UNDERSCORE: story = "I am trying harder to break my own record!"; break;
			case VictoryDetails.OVERSCORE: story = "I surpassed my own record!"; break;
			default: story = "Join me and play Ringed!"; break;
		}
		
		FacebookManager.Instance.FBShare( 
				"[Ringed!] Level " + ScenesController.GetLevelDisplayName(levelNumber) + " Complete!", 
				story, 
				"Completion time: " + SupportMethods.FloatTimeToMinsSecs(levelData.data.time) + ". "
					+ stars + ( stars == 1 ? " star earned." : " stars earned."),
				null
				);
	}
	
	/// <summary>
	/// Unlike the timer's rating, this never gives 0: a time over the two-star threshold still
	/// earns 1 star. It gives -1 without level data, and SetLevelData's switch then leaves every
	/// star as it was.
	/// </summary>
	private int CalculateStars(){
		
		if (levelData){
			if (SupportMethods.FloorToIntTime( levelData.data.time ) <= ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Three)){
				return 3;
			}
			else if (SupportMethods.FloorToIntTime( levelData.data.time ) <= ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Two)){
				return 2;
			}
			else {
				return 1;
			}
		}
		else {
			return -1;
		}
	}
	
	public override void SetLevelData (LevelDataController lvlData){
		base.SetLevelData(lvlData);
		switch( CalculateStars() ){
			case 1:
				starOn1.SetActive(true);
				starOn2.SetActive(false);
				starOn3.SetActive(false);					
				
				starOff1.SetActive(false);
				starOff2.SetActive(true);
				starOff3.SetActive(true);
				break;
			case 2:
				starOn1.SetActive(true);
				starOn2.SetActive(true);
				starOn3.SetActive(false);
				
				starOff1.SetActive(false);
				starOff2.SetActive(false);
				starOff3.SetActive(true);
				break;
			case 3:
				starOn1.SetActive(true);
				starOn2.SetActive(true);
				starOn3.SetActive(true);	
				
				starOff1.SetActive(false);
				starOff2.SetActive(false);
				starOff3.SetActive(false);
				break;
			default: 
				break;
		}
	}

	protected void NextLevel( GUI3DItem item, ScreenInput touch, Vector3 touch3D ){

		if(!interstitialisrequested)
		{
			// The next scene name is taken before levelData moves to the next level number. A
			// negative next level means there is none, and the level data object is destroyed
			// instead.
			int nextLevel = ScenesController.GetNextLevel (levelData.data.number);
			string nextLevelName = ScenesController.GetNextLevelName (levelData.data.number);

			if ( nextLevel >= 0){
				levelData.SetLevelNumber( nextLevel );
				SaveLoadController.SaveLastLevelPlayed( nextLevel );
			}
			else {
				Destroy (levelData.gameObject);
			}
			GlobalSoundsController.PlayButtonSound();

			StartCoroutine(ShowInterstitalAd(nextLevelName));
		}
		else
		{
			breakinterstitial = true;
		}
	}

	IEnumerator ShowInterstitalAd(string nextLevelName)
	{
		// Unscaled time keeps the 30-second timeout running even when Time.timeScale is 0.
		float requestTime = Time.unscaledTime;
		if(!interstitialisrequested)
		{
			interstitialisrequested = true;
			// Without an AdsController, the wait is skipped and the next scene loads at once.
			if (AdsController.current != null){
				AdsController.current.RequestInterstitial(false);
				
				while(!AdsController.current.isInterstitialHidden()){
					if((Time.unscaledTime - requestTime) > 30.0f || breakinterstitial){
						break;
					}
					yield return 0;
				}
			
				AdsController.current.HideInterstitial();	
			}

		}

		// The flags are cleared whether or not an ad was shown. If the ad led to the market, the
		// next scene is not loaded.
		interstitialisrequested = false;
		breakinterstitial = false;
		if (AdsController.current != null && AdsController.current.isGoingToMarket()){
			yield break;
		}
		
		ShowLoadingCourtain();
		Application.LoadLevel(nextLevelName);
	}
	
	/// <summary>
	/// Only assigns the AudioSource clip for 1 to 3 stars; 0 or any other count keeps the current
	/// clip, and nothing is played here.
	/// </summary>
	public void SetJingle(int numberOfStars){
		switch( numberOfStars ){
			case 0:
				break;
			case 1:
				audio.clip = oneStarJingle;
				break;
			case 2:
				audio.clip = twoStarsJingle;
				break;
			case 3:
				audio.clip = threeStarsJingle;
				break;
			default: 
				break;
		}
	}
}
