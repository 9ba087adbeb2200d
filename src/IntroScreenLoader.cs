using UnityEngine;

/// <summary>
/// The IntroScreen scene's script: goes on to the level chosen in the level selection, which the
/// persisted LevelDataController holds. Without one it returns to the area selection.
/// </summary>
public class IntroScreenLoader : MonoBehaviour
{
	private void Start()
	{
		LevelDataController levelData = FindObjectOfType(typeof(LevelDataController)) as LevelDataController;
		if (levelData && levelData.data != null)
		{
			Application.LoadLevel(ScenesController.GetCurrentLevelName(levelData.data.number));
		}
		else
		{
			Application.LoadLevel(ScenesController.AREA_SELECT_SCREEN);
		}
	}
}
