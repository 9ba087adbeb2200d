/*
 * A menu button whose click loads a scene chosen by its loadScreen setting; the listener is
 * attached in Start, after the base setup.
 */
using UnityEngine;

public class MainMenuButton : GUI3DItem
{
	public enum GameScreens
	{
		LevelSelect,
		Options,
		Archive,
	}
	
	public GameScreens loadScreen;

    public override void Awake()
    {
		base.Awake();
    }
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();

		SetInputClickListener(LoadLevel);
	}

	private void LoadLevel(GUI3DItem button, ScreenInput touch, Vector3 touch3D)
	{
		// Each listed screen reloads the current scene, and any other value does nothing.
		switch (loadScreen)
		{
			case GameScreens.LevelSelect:
				Application.LoadLevel(Application.loadedLevel);
				break;
			case GameScreens.Options:
				Application.LoadLevel(Application.loadedLevel);
				break;
			case GameScreens.Archive:
				Application.LoadLevel(Application.loadedLevel);
				break;
			default:
				break;
		}
	}
}
