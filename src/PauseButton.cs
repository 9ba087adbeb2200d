using UnityEngine;

/// <summary>
/// Button which is responsible for pausing game.
/// </summary>
public class PauseButton : HUDButton
{
	protected PauseMenu			pauseMenu;

	public override void Awake()
	{
		base.Awake();
		// Found in Awake so Start can hand it the game controller; the scene must contain a
		// PauseMenu.
		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
	}
	
	public override void Start()
	{
		base.Start();
		pauseMenu.SetGameController(gameController);
		SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.PauseGame));
	}
	
	/// <summary>
	/// Activates the pause menu.
	/// </summary>
	public void ActivatePauseMenu()
	{
		// Ignored while already paused, so a repeated tap or app pause does not reopen the menu.
		if(gameController.Paused)
		{
			return;
		}
		
		GlobalSoundsController.PlayButtonSound();
		
		gameController.PauseGame();
		pauseMenu.Show();
	}
	
	/// <summary>
	/// Pause game.
	/// </summary>
	/// <param name="item">pause button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	void PauseGame(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		ActivatePauseMenu();
	}

	/// <summary>
	/// Opens the pause menu when the app goes to the background.
	/// </summary>
	void OnApplicationPause(bool status)
	{
		if(status)
		{
			ActivatePauseMenu();
		}
	}
}
