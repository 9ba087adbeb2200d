/*
 * Level button for the level selection screen. Lock hides the time label and every star icon.
 * Unlock shows the 1-based level number and, from the saved record, the completion time plus a
 * star rating from the bonus time thresholds; a frozen level counts as three stars. A tap on an
 * unlocked button stops the menu music, saves the level as last played and has the menu create the
 * level data controller. It then loads either the intro video scene (level 0) or the intro screen.
 */
using UnityEngine;

public class LevelSelectButton : SelectionButton
{
	public GUI3DText levelTime;
	public Transform bonusStar0;
	public Transform bonusStar1;
	public Transform bonusStar2;
	public Transform bonusStar3;
	public Transform bonusFreeze;
	
	public override void Lock()
	{
		base.Lock();
		
		// UnlockStars(Zero) shows the zero-star icon, so that icon is hidden right after, leaving
		// no star icon visible.
		UnlockStars(ScenesController.StarAmount.Zero);
		bonusStar0.gameObject.SetActive(false);
		bonusFreeze.gameObject.SetActive(false);
		
		if (levelToLoadNumber >= 0 && levelTime)
		{
			levelTime.gameObject.SetActive(false);
		}
	}
	
	public override void Unlock()
	{
		base.Unlock();	
		
		if (levelToLoadNumber >= 0 && buttonName)
		{
			buttonName.gameObject.SetActive(true);
			// Shown 1-based, so level 0 displays as "1".
			buttonName.text = (levelToLoadNumber + 1).ToString();
		}
		
		if (SaveLoadController.levels != null && levelToLoadNumber >= 0 && levelTime)
		{
			levelTime.gameObject.SetActive(true);
			
			if (SaveLoadController.levels[levelToLoadNumber].complete)
			{
				float levelCompletionTime = SaveLoadController.levels[levelToLoadNumber].time;
				levelTime.text = SupportMethods.FloatTimeToMinsSecs(levelCompletionTime);
				bool freezeBonus = SaveLoadController.levels[levelToLoadNumber].frozen;
				
				//Show the correct amount of stars
				int currentTime = SupportMethods.FloorToIntTime(levelCompletionTime);
				// Thresholds are checked from best to worst. With a three-star time of 60 and a
				// two-star time of 90, a time of 75 earns two stars, or three with the freeze icon
				// if the level was frozen.
				if (currentTime <= ScenesController.GetLevelBonusTime(levelToLoadNumber,ScenesController.StarAmount.Three))
				{
					UnlockStars(ScenesController.StarAmount.Three);
				}
				else
				if (freezeBonus)
				{
					UnlockStars(ScenesController.StarAmount.Three);
					// Set after UnlockStars because that call hides the freeze icon first.
					bonusFreeze.gameObject.SetActive(true);
				}
				else
				if (currentTime <= ScenesController.GetLevelBonusTime(levelToLoadNumber, ScenesController.StarAmount.Two))
				{
					UnlockStars(ScenesController.StarAmount.Two);
				}
				else
				{
					UnlockStars(ScenesController.StarAmount.One);
					
				}
			}
			else
			{
				levelTime.text = "--:--";
				UnlockStars(ScenesController.StarAmount.Zero);
			}
		}
	}
	
	private void UnlockStars(ScenesController.StarAmount earnedStars)
	{
		bonusFreeze.gameObject.SetActive(false);
		// Exactly one of the four star icons stays visible; any other value falls back to the
		// zero-star icon.
		switch (earnedStars)
		{
		case ScenesController.StarAmount.Zero: 
			bonusStar0.gameObject.SetActive(true);
			bonusStar1.gameObject.SetActive(false);
			bonusStar2.gameObject.SetActive(false);
			bonusStar3.gameObject.SetActive(false);
			break;
		case ScenesController.StarAmount.One: 
			bonusStar0.gameObject.SetActive(false);
			bonusStar1.gameObject.SetActive(true);
			bonusStar2.gameObject.SetActive(false);
			bonusStar3.gameObject.SetActive(false);
			break;
		case ScenesController.StarAmount.Two: 
			bonusStar0.gameObject.SetActive(false);
			bonusStar1.gameObject.SetActive(false);
			bonusStar2.gameObject.SetActive(true);
			bonusStar3.gameObject.SetActive(false);
			break;
		case ScenesController.StarAmount.Three: 
			bonusStar0.gameObject.SetActive(false);
			bonusStar1.gameObject.SetActive(false);
			bonusStar2.gameObject.SetActive(false);
			bonusStar3.gameObject.SetActive(true);
			break;
		default:
			bonusStar0.gameObject.SetActive(true);
			bonusStar1.gameObject.SetActive(false);
			bonusStar2.gameObject.SetActive(false);
			bonusStar3.gameObject.SetActive(false);
			break;
		}
	}
	
	protected override void LoadLevel(GUI3DItem button, ScreenInput touch, Vector3 touch3D)
	{
		if (!levelUnlocked)
		{
			return;
		}
		
		GlobalSoundsController.PlayButtonSound();
		
		if (menuMusicInstance)
		{
			menuMusicInstance.StopAndDestroy();
		}
		
		menu.ShowLoadingCourtain();
		
		SaveLoadController.SaveLastLevelPlayed(levelToLoadNumber);
		menu.InstantiateDataController(levelToLoadNumber);
		
		//Tutorial check
		if (levelToLoadNumber == 0)
		{
			Application.LoadLevel("IntroVideo_Android_iOS");
		}
		else
		{
			Application.LoadLevel("IntroScreen"); 
		}
	}
}
