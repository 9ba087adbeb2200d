/*
 * Level panel shown over the area menu in the same scene. UpdateAreaData decides whether the
 * chosen area shows its level buttons or one message (unlock stars, key, Facebook share or soon)
 * and records that in currentInfo. Show runs the mask's forward animation. When the mask reports
 * its end, ShowInfo activates only what currentInfo names. Hide clears everything and runs the
 * retreat animation, after which the panel deactivates itself.
 */
using UnityEngine;
using System;

public class LevelSelectMenuLocal : LevelSelectMenu
{
	private LevelSelectUnlockMsg unlockMessage;
	private LevelSelectSoonMsg soonMessage;
	private LevelSelectNeedsKeyMsg needsKeyMessage;
	private LevelSelectNeedsFacebookShareMsg needsFBShareMessage;
	private LevelSelectMask mapMask;
	
	
	private InfoType		currentInfo = InfoType.None;
	private MaskAction	currentMaskAction;
	
	
	public override void Start ()
	{
		base.Start();
		
		// All four messages and the mask must exist as children, because HideInfo and the mask
		// setup use them without null checks.
		unlockMessage = GetComponentInChildren<LevelSelectUnlockMsg>();
		soonMessage = GetComponentInChildren<LevelSelectSoonMsg>();
		needsKeyMessage = GetComponentInChildren<LevelSelectNeedsKeyMsg>();
		needsFBShareMessage = GetComponentInChildren<LevelSelectNeedsFacebookShareMsg>();
		mapMask = GetComponentInChildren<LevelSelectMask>();
		mapMask.SetSelectionMenu(this);
		
		HideInfo();
		// The panel starts inactive until Show is called.
		gameObject.SetActive(false);
	}
	
	//Functions to show and hide the menu with animations
	public void Show()
	{
		gameObject.SetActive(true);
		// currentMaskAction is what tells HandleMaskAnimEnd which animation just finished.
		currentMaskAction = MaskAction.Displaying;
		mapMask.StartForwardAnimation();
	}
	
	public void Hide()
	{
		HideInfo();
		currentMaskAction = MaskAction.Retreating;
		mapMask.StartRetreatAnimation();
	}
	
	public void HandleMaskAnimEnd()
	{
	    switch (currentMaskAction)
		{
		case MaskAction.None: break;
		case MaskAction.Displaying: ShowInfo(); break;
		case MaskAction.Retreating: gameObject.SetActive(false); break;
		}	
		// Reset so that an end notification without a new Show or Hide does nothing.
		currentMaskAction = MaskAction.None;
	}
	
	public void UpdateAreaData(AreaDataController aData)
	{
		areaData = aData;
		
		int totalEarnedStars			= 	ScenesController.GetTotalEarnedStars();
		int areaUnlockStars			=	ScenesController.GetAreaUnlockStars(areaData.AreaNumber);
		
		bool needsKey					=	ScenesController.IsAreaThatNeedsKey(areaData.AreaNumber);
		bool needsFacebook			=	ScenesController.IsAreaThatNeedsFacebook(areaData.AreaNumber);
		bool hasKey					=	ScenesController.HasKey(areaData.AreaNumber);
		bool hasShared				=	ScenesController.HasSharedOrLiked();
		
		bool hasEnoughStars			= 	areaUnlockStars <= totalEarnedStars;
		bool previousCompleted  	= 	ScenesController.IsPreviousAreaCompleted(areaData.AreaNumber);
		
		
		bool fulfilledAreaConditions = true;
		if (needsKey || needsFacebook)
		{
			fulfilledAreaConditions = ( needsKey && hasKey ) || ( needsFacebook && hasShared );
		}
		
		// unlockAll skips the star, previous area and key or Facebook checks. Areas at or past
		// TOTAL_AREAS still fall through to the messages.
		if ((hasEnoughStars && previousCompleted && fulfilledAreaConditions ) || unlockAll)
		{
			if (areaData.AreaNumber	< SaveLoadController.TOTAL_AREAS)
			{
				currentInfo = InfoType.Levels;
				if (unlockMessage)
				{
					unlockMessage.gameObject.SetActive(false);
				}
				
				if (soonMessage)
				{
					soonMessage.gameObject.SetActive(false);
				}
				
				if (needsKeyMessage)
				{
					needsKeyMessage.gameObject.SetActive(false);
				}
				
				if (needsFBShareMessage)
				{
					needsFBShareMessage.gameObject.SetActive(false);
				}
				
				SetButtonProperties();
				// Destroyed after SetButtonProperties has read its area number; the message path
				// destroys it at the end instead.
				Destroy(areaData.gameObject);
				return;
			} 
		}
		
		//Hide all buttons
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}
		
		//Facebook message
		if (needsFBShareMessage)
		{
			if (needsFacebook)
			{
				if (!hasShared)
				{
					// Messages are only moved onto the panel here; ShowInfo activates the chosen
					// one after the mask animation ends.
					needsFBShareMessage.transform.position = this.transform.position;
					currentInfo = InfoType.NeedsFBShare;
				}
				else
				{
					needsFBShareMessage.gameObject.SetActive(false);
				}
			}
			else
			{
				needsFBShareMessage.gameObject.SetActive(false);
			}
		}
		
		//Key message
		if (needsKeyMessage)
		{
			if (needsKey)
			{
				if (!hasKey)
				{
					needsKeyMessage.transform.position = this.transform.position;
					currentInfo = InfoType.NeedsKey;
					needsKeyMessage.starsNumber.text = areaUnlockStars.ToString();
				
					bool areaPreviousCompleted = ScenesController.IsPreviousAreaCompleted(areaData.AreaNumber) ? true : false;
					bool unlockStars = areaUnlockStars <= totalEarnedStars ? true : false;
					
					needsKeyMessage.MarkObjective(needsKeyMessage.objectiveArea, areaPreviousCompleted);
					needsKeyMessage.MarkObjective(needsKeyMessage.objectiveStars, unlockStars);
					needsKeyMessage.MarkObjective(needsKeyMessage.objectiveKey, hasKey);
				}
				else
				{
					needsKeyMessage.gameObject.SetActive(false);
				}
			}
			else
			{
				needsKeyMessage.gameObject.SetActive(false);
			}
		}
		
		
		//Unlock message
		if (unlockMessage)
		{
			if ((needsKey && !hasKey) || (needsFacebook && !hasShared) || (areaData.AreaNumber >= SaveLoadController.TOTAL_AREAS))
			{
				unlockMessage.gameObject.SetActive(false);
			}
			else
			{
				unlockMessage.transform.position = this.transform.position;
				currentInfo = InfoType.Unlock;
				// Clamped at zero: needing 40 stars with 25 earned shows 15, and with 50 earned
				// shows 0.
				int requiredStars = areaUnlockStars - totalEarnedStars;
				requiredStars = Math.Max(requiredStars, 0);
				unlockMessage.starsNumber.text = requiredStars.ToString();
							
				bool areaPreviousCompleted = ScenesController.IsPreviousAreaCompleted(areaData.AreaNumber) ? true : false;
				bool unlockStars = areaUnlockStars <= totalEarnedStars ? true : false;
				unlockMessage.MarkObjective(unlockMessage.objectiveArea, areaPreviousCompleted);
				unlockMessage.MarkObjective(unlockMessage.objectiveStars, unlockStars);
			}
		}
		
		//Soon message
		if (soonMessage)
		{
			if (areaData.AreaNumber >= SaveLoadController.TOTAL_AREAS)
			{
				soonMessage.transform.position = this.transform.position;
				currentInfo = InfoType.Soon;
			}
			else
			{
				soonMessage.gameObject.SetActive(false);
			}
		}
		
		Destroy(areaData.gameObject);
	}
	
	/// <summary>
	/// Back hides the panel with its animation instead of the base behaviour.
	/// </summary>
	protected override void BackScene(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		Hide();
	}
	
	//Perfom action for each type of info to be shown
	private void ShowInfo()
	{
		// The back button is shown for every info type, None included.
		backButton.gameObject.SetActive(true);
		
		switch (currentInfo)
		{
			case InfoType.None: break;
			case InfoType.Levels:
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i].gameObject.SetActive(true);
				}
				break;
			case InfoType.Unlock: unlockMessage.gameObject.SetActive(true); break;
			case InfoType.Soon: soonMessage.gameObject.SetActive(true); break;
			case InfoType.NeedsKey: needsKeyMessage.gameObject.SetActive(true); break;
			case InfoType.NeedsFBShare: needsFBShareMessage.gameObject.SetActive(true); break;
		}
	}
	
	private void HideInfo()
	{
		backButton.gameObject.SetActive(false);
		
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}
		
		unlockMessage.gameObject.SetActive(false);
		soonMessage.gameObject.SetActive(false);
		needsKeyMessage.gameObject.SetActive(false);
		needsFBShareMessage.gameObject.SetActive(false);
	}
	
	
	private enum InfoType
	{
		None,
		Levels,
		Unlock,
		Soon,
		NeedsKey,
		NeedsFBShare
	}
	
	private enum MaskAction
	{
		None,
		Displaying,
		Retreating
	}
}
