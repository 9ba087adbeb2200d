using UnityEngine;

/// <summary>
/// During game there's pause button by which player can set pause and show this menu.
/// 
/// No difference between Unity's method and component's methods.
/// </summary>
public class PauseMenu : MonoBehaviour
{	
	public GUI3DText		levelName;

	public GUI3DText		bonusTime1a;
	public GUI3DText		bonusTime1b;
	
	public GUI3DText		bonusTime2a;
	public GUI3DText		bonusTime2b;
	
	public GUI3DText		bonusTime3a;
	public GUI3DText		bonusTime3b;
	
	public GUI3DItem		resumeButton;
	public GUI3DItem		restartButton;
	public GUI3DItem		quitButton;
	
	protected LoadingCourtain	loadingCourtain;
	protected VolumeControlButton	volumeButton;
	protected InventoryButton	inventoryButton;
	protected GameController	gameController;

	/// <summary>
	/// Sets up listeners.
	/// </summary>
	private void Start()
	{
		resumeButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.ResumeGame));
		restartButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.RestartLevel));
		quitButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.QuitLevel));
		
	

		loadingCourtain = FindObjectOfType(typeof(LoadingCourtain)) as LoadingCourtain;
		// Needs a LoadingCourtain and a VolumeControlButton in the scene; Hide uses the volume
		// button.
		loadingCourtain.Hide();
		
		volumeButton = FindObjectOfType(typeof(VolumeControlButton)) as VolumeControlButton;
		// Hide also reads gameController, so SetGameController must already have been called.
		Hide();
	}

	public void SetGameController(GameController gController)
	{
		gameController = gController;
		if(gameController.LevelData)
		{
			levelName.text = ScenesController.GetLevelDisplayName(gameController.LevelData.data.number);
			float bt1 = ScenesController.GetLevelBonusTime(gameController.LevelData.data.number, ScenesController.StarAmount.One);
			float bt2 = ScenesController.GetLevelBonusTime(gameController.LevelData.data.number, ScenesController.StarAmount.Two);
			float bt3 = ScenesController.GetLevelBonusTime(gameController.LevelData.data.number, ScenesController.StarAmount.Three);
			
			// Texts show elapsed-time ranges per star: star one from 0 to bt1-bt2-1, star two from
			// bt1-bt2 to bt1-bt3-1, star three from bt1-bt3 to bt1. Example: bt1=120, bt2=90,
			// bt3=60 gives 0:00-0:29, 0:30-0:59, 1:00-2:00.
			string star1From = SupportMethods.FloatTimeToMinsSecs(bt1-bt1);
			string star1To = SupportMethods.FloatTimeToMinsSecs(bt1-bt2-1);
			string star2From = SupportMethods.FloatTimeToMinsSecs(bt1-bt2);
			string star2To = SupportMethods.FloatTimeToMinsSecs(bt1-bt3-1);
			string star3From = SupportMethods.FloatTimeToMinsSecs(bt1-bt3);
			string star3To = SupportMethods.FloatTimeToMinsSecs(bt1);
			
			bonusTime1a.text = star1From;
			bonusTime2a.text = star2From;
			bonusTime3a.text = star3From;
			
			bonusTime1b.text = star1To;
			bonusTime2b.text = star2To;
			bonusTime3b.text = star3To;
		}
	}

	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		if(AdsController.current != null)
		{
			AdsController.current.ShowBanner();
		}
		volumeButton.gameObject.SetActive(true);
		if(gameController.InventoryButton != null)
		{
			gameController.InventoryButton.gameObject.SetActive(true);
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if(AdsController.current != null)
		{
			AdsController.current.HideAll();
		}
		volumeButton.gameObject.SetActive(false);
		if(gameController.InventoryButton != null)
		{
			gameController.InventoryButton.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Handle a touch on resume button event.
	/// </summary>
	/// <param name="item">resume button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	private void ResumeGame(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		gameController.ResumeGame();
		Hide();
	}
	
	/// <summary>
	/// Handle a touch on restart button event.
	/// </summary>
	/// <param name="item">restart button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	private void RestartLevel(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		if(gameController.LevelData)
		{
			AnalyticsManager.RegisterRepeat(gameController.LevelData.data.number, SaveLoadController.levels[gameController.LevelData.data.number].complete, gameController.LevelData.data.score);
		}
		gameController.RestartLevel();
	}
	
	/// <summary>
	/// Handle a touch on quit button event.
	/// </summary>
	/// <param name="item">quit button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	private void QuitLevel(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{	
		// Destroys the level data object before loading, since it would otherwise survive into the
		// selection scene.
		if(gameController.LevelData)
		{
			Destroy(gameController.LevelData.gameObject);
		}
		GlobalSoundsController.PlayButtonSound();
		Application.LoadLevel("LevelGroupSelection");
		ShowLoadingCourtain();		
	}

	private void ShowLoadingCourtain()
	{
		// Time scale is reset because the paused game may have stopped it before the new scene
		// loads.
		Time.timeScale = 1.0f;
		loadingCourtain.Show();
		Hide();
	}
}
