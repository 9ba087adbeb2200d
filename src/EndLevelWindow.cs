/*
 * Runs the end-of-level window. Start wires its buttons, hides the scene's loading curtain and
 * hides the window itself. The caller then supplies the level data and the game controller, and
 * Show displays the window. SetLevelData fills three rows of bonus-time ranges from the level's
 * star times. The restart-with-freeze button opens a shared confirmation dialogue when a freeze
 * item is available, or otherwise opens the market menu inside this window. Accepting the dialogue
 * spends an item and restarts the level frozen.
 */
using UnityEngine;

public class EndLevelWindow : MonoBehaviour {

	public GUI3DText timeScore;
	
	public GUI3DItem menuButton;
	
	public GUI3DItem restartButton;

	public GUI3DItem restartFreezedButton; 

	protected LoadingCourtain loadingCourtain;
	protected LevelDataController levelData;
	protected GameController gameController;

	public GUI3DText bonusTime1a;
	public GUI3DText bonusTime1b;
	public GUI3DText bonusTime2a;
	public GUI3DText bonusTime2b;
	public GUI3DText bonusTime3a;
	public GUI3DText bonusTime3b;
	public GameObject starOn1;
	public GameObject starOn2;	
	public GameObject starOn3;

    void Awake()
    {
    }

	/// <summary>
/// A function used to initialize all neded references
/// </summary>
	public virtual void Start () {
		menuButton.SetInputClickListener(ReturnToMenu);
		restartButton.SetInputClickListener(RestartLevel);
        if (restartFreezedButton != null)
        {
            restartFreezedButton.SetInputClickListener(TryToUseItem);
        }

		// A LoadingCourtain must exist in the scene when Start runs, because Hide is called on the
		// result straight away.
		loadingCourtain = FindObjectOfType(typeof(LoadingCourtain)) as LoadingCourtain;
		loadingCourtain.Hide();
		
		// The window begins hidden. Show activates it again and plays its attached AudioSource
		// only if one exists.
		Hide();
	}
	
	public void Show() {
		gameObject.SetActive(true);
		if(audio) audio.Play();
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The field is assigned even when lvlData is null. In that case the bonus labels keep their
	/// previous text.
	/// </summary>
	public virtual void SetLevelData(LevelDataController lvlData) {
		levelData = lvlData;

        if (levelData)
        {
			float oneStarTime = ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.One);
			float twoStarTime = ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Two);
			float threeStarTime = ScenesController.GetLevelBonusTime(levelData.data.number, ScenesController.StarAmount.Three);
			
			// Row n shows a range derived from oneStarTime. With one, two and three star times
			// 120, 90 and 60, the rows read 0–29, 30–59 and 60–120 before formatting. The -1 keeps
			// adjacent ranges from sharing a bound.
			string row1Start = SupportMethods.FloatTimeToMinsSecs(oneStarTime - oneStarTime);
			string row1End = SupportMethods.FloatTimeToMinsSecs(oneStarTime - twoStarTime - 1);
			string row2Start = SupportMethods.FloatTimeToMinsSecs(oneStarTime - twoStarTime);
			
			string row2End = SupportMethods.FloatTimeToMinsSecs(oneStarTime - threeStarTime - 1);
			string row3Start = SupportMethods.FloatTimeToMinsSecs(oneStarTime - threeStarTime);
			
			string row3End = SupportMethods.FloatTimeToMinsSecs(oneStarTime);
			
			this.bonusTime1a.text = row1Start;			
			this.bonusTime2a.text = row2Start;			
			this.bonusTime3a.text = row3Start;			
			
			this.bonusTime1b.text = row1End;
			this.bonusTime2b.text = row2End;
			this.bonusTime3b.text = row3End;
        }
	}
	
	protected void ReturnToMenu(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		// The level data object is destroyed before the scene change, so levelData must already be
		// set through SetLevelData.
		Destroy(levelData.gameObject);
		GlobalSoundsController.PlayButtonSound();
		Application.LoadLevel("LevelGroupSelection");
		// ShowLoadingCourtain first resets Time.timeScale to 1, so a paused or slowed game runs at
		// normal speed while loading. It then shows the curtain and hides this window.
		ShowLoadingCourtain();
    }
	
	protected void RestartLevel(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
        // gameController is null until SetGameController is called, so restarting needs that call
        // first.
        gameController.RestartLevel();
	}

	protected void RestartLevelFreezed(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		gameController.RestartLevel();
	}

	protected void ShowLoadingCourtain() {
		Time.timeScale = 1.0f;
		loadingCourtain.Show();
		Hide();
	}

	public void SetGameController(GameController gController) {
		gameController = gController;
		// The confirmation dialogue belongs to the game controller. Its accept and cancel buttons
		// are rebound here to this window's freeze handlers.
		gameController.ConfirmationDialogue.acceptButton.SetInputClickListener(AcceptFreezeItemUse);
		gameController.ConfirmationDialogue.cancelButton.SetInputClickListener(CancelFreezeItemUse);
	}

	private void TryToUseItem (GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		// The dialogue is hidden first and shown again only when the player has at least one
		// FREEZE_COMBO1 left or owns the unlimited freezer.
		gameController.ConfirmationDialogue.gameObject.SetActive(false);
		bool unlimitedWatcherUsed =  IAPManager.HasBoughtUnlimitedFreezer();
		int numOfWatches = IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1);
		if(numOfWatches > 0 || unlimitedWatcherUsed){
			gameController.ConfirmationDialogue.gameObject.SetActive(true);
		}else if(gameController.MarketMenu.gameObject != null){
			// With no freeze available, the bonus labels and score are hidden. The market menu is
			// then parented under this window at scale 1, offset one unit in local z, and its
			// freeze item is highlighted.
			ChangeGUITextsStatus(false);			
			gameController.MarketMenu.transform.parent = this.gameObject.transform;
			gameController.MarketMenu.transform.localScale = Vector3.one;
			gameController.MarketMenu.transform.localPosition = Vector3.zero + new Vector3(0, 0, 1);
			gameController.MarketMenu.gameObject.SetActive(true);
			gameController.MarketMenu.HighlightItem(RingedItemsType.FREEZE);
		}
	}

	private void AcceptFreezeItemUse(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		// One FREEZE_COMBO1 is consumed and TimeFreeze is set before RestartLevel is called.
		IAPManager.UseItem(MarketItemsType.FREEZE_COMBO1);	
		gameController.TimeFreeze = true;
		gameController.ConfirmationDialogue.gameObject.SetActive(false);
        gameController.RestartLevel();
	}

	private void CancelFreezeItemUse(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		gameController.ConfirmationDialogue.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each label is null-checked, so any of them may be left unassigned in the inspector.
	/// </summary>
	public void ChangeGUITextsStatus(bool newStatus){
		if (bonusTime1a != null) {
			bonusTime1a.gameObject.SetActive (newStatus);
		}
		if (bonusTime2a != null) {
			bonusTime2a.gameObject.SetActive (newStatus);
		}
		if (bonusTime3a != null) {
			bonusTime3a.gameObject.SetActive (newStatus);
		}
		if (bonusTime1b != null) {
			bonusTime1b.gameObject.SetActive (newStatus);
		}
		if (bonusTime2b != null) {
			bonusTime2b.gameObject.SetActive (newStatus);
		}
		if (bonusTime3b != null) {
			bonusTime3b.gameObject.SetActive (newStatus);
		}
		if (timeScore != null) {
			timeScore.gameObject.SetActive (newStatus);
		}
	}

}
