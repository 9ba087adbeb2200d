/*
 * Drives one area button on the area selection screen. Lock and Unlock call the base first, then
 * swap the button's visuals and star labels. A tap on an unlocked button plays the button sound
 * and shows the loading curtain. It then has the menu create the area data controller and loads
 * the scene the button was given.
 */
using UnityEngine;

public class GroupSelectButton : SelectionButton
{
	public Transform closedVisual;
	public GUI3DText groupTotalStars;
	public Transform starsLogo;
	
	public GUI3DText groupUnlockStarsNumber;
	public GUI3DText groupUnlockStarsMsg;
	public Transform unlockStarLogo;
	
	public override void Lock()
	{
		base.Lock();
		// A locked area shows one of two looks: the closed visual when ScenesController reports
		// the area available, otherwise the lock visual.
		if (ScenesController.IsAreaAvailable(levelToLoadNumber))
		{
			lockedVisual.gameObject.SetActive(false);
			closedVisual.gameObject.SetActive(true);
		}
		else
		{
			lockedVisual.gameObject.SetActive(true);
			closedVisual.gameObject.SetActive(false);
		}
		
		starsLogo.gameObject.SetActive(false);
		unlockStarLogo.gameObject.SetActive(true);
		groupUnlockStarsMsg.gameObject.SetActive(true);
		
		if (levelToLoadNumber >= 0)
		{
			if (groupTotalStars)
			{
				groupTotalStars.gameObject.SetActive(false);
			}
			
			if (groupUnlockStarsNumber)
			{
				groupUnlockStarsNumber.gameObject.SetActive(true);
				// Shows how many stars the area needs before it opens.
				groupUnlockStarsNumber.text = ScenesController.GetAreaUnlockStars(levelToLoadNumber).ToString();
			}
		}
	}
	
	public override void Unlock()
	{
		base.Unlock();
		
		closedVisual.gameObject.SetActive(false);
		starsLogo.gameObject.SetActive(true);
		unlockStarLogo.gameObject.SetActive(false);
		groupUnlockStarsMsg.gameObject.SetActive(false);
		
		if (levelToLoadNumber >= 0)
		{
			if (groupTotalStars)
			{
				groupTotalStars.gameObject.SetActive(true);
				groupTotalStars.text = SupportMethods.FillNumberWithLeftZeros(ScenesController.GetTotalEarnedStarsForArea(levelToLoadNumber), 2);
			}
			
			if (groupUnlockStarsNumber)
			{
				groupUnlockStarsNumber.gameObject.SetActive(false);
			}
		}
	}
	
	protected override void LoadLevel(GUI3DItem button, ScreenInput touch, Vector3 touch3D)
	{
		if (!levelUnlocked)
		{
			return;
		}
		
		GlobalSoundsController.PlayButtonSound();
		
		menu.ShowLoadingCourtain();
		// The data controller is created before the scene load so the next scene can read the
		// chosen area number.
		menu.InstantiateDataController(levelToLoadNumber);
		Application.LoadLevel(levelToLoad);
	}
}
