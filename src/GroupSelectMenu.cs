/*
 * Builds the area selection menu. Awake gathers the child map progress displays sorted by name.
 * SetButtonProperties sorts the buttons, gives each the level selection scene with its index as
 * area number, and locks or unlocks it. The unlocked count is then spread across the maps'
 * progress displays. A newly opened area with no stars gets a path animation on the map that holds
 * it.
 */
using UnityEngine;
using System;

public class GroupSelectMenu : SelectionMenu
{
	public AreaDataController areaDataPrefab;
	
	private MapProgress[] maps;
	
	public override void Awake()
	{
		//Sort the maps
		maps = GetComponentsInChildren<MapProgress>();
		
		if (maps.Length > 0)
		{
			Array.Sort(maps, MapProgressCompare);
		}
		
		base.Awake();
	}
	
	public override void InstantiateDataController(int levelToLoadNumber)
	{
		AreaDataController areaData = Instantiate(areaDataPrefab) as AreaDataController;
		areaData.AreaNumber = levelToLoadNumber;
		// Kept across scene loads so the level selection scene can find it.
		DontDestroyOnLoad(areaData.gameObject);
	}
	
	protected override void CalculatePageToDisplay()
	{
		int buttonsPerPage = 10;
		// Example: a saved last level of 23 gives page 23 / 10 = 2 by integer division.
		int targetFlatIndex = SaveLoadController.last_level;
		
		//This is true only if the pages don't overflow the button amount
		int targetPage = Mathf.FloorToInt(targetFlatIndex/buttonsPerPage);
		
		InstantMoveToPage(targetPage);
	}
	
	protected  override void SetButtonProperties()
	{
		int totalStars =  ScenesController.GetTotalEarnedStars();
		int unlockedAreaCount = 0;
		
		//Sort buttons
		Array.Sort(buttons, ButtonCompare);
		
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetLevelToLoad("LevelSelection", i);
			buttons[i].SetParentMenu(this);
			if (i == 0)
			{
				// The first area is always unlocked and is not counted in unlockedAreaCount.
				buttons[0].Unlock();
			}
			else
			{
				int unlockStars = ScenesController.GetAreaUnlockStars(i);
				
				if (unlockStars <= totalStars && 
					i < SaveLoadController.TOTAL_AREAS && 
					ScenesController.IsPreviousAreaCompleted(i) && AreaHasNoUnlockingConditions(i))
				{
					buttons[i].Unlock();
					unlockedAreaCount ++;
					
					int totalEarnedStarsForArea = ScenesController.GetTotalEarnedStarsForArea(i);
					int mapNumber = 0;
					int accumulatedPages = 0;
					int prevMapAccProgress = 0;
					// Finds the map whose cumulative capacity first exceeds i. With capacities 10
					// and 10, area 13 lands in map 1 with prevMapAccProgress 10.
					for (int j = 0; j < maps.Length; j++)
					{
						accumulatedPages += maps[j].GetMaximunProgress();
						if (accumulatedPages > i)
						{
							mapNumber = j;
							if (j > 0)
							{
								prevMapAccProgress = accumulatedPages - maps[j].GetMaximunProgress();
							}
							
							break;
						}
					}
					
					if (totalEarnedStarsForArea == 0)
					{
						maps[mapNumber].AddAnimPathFor(prevMapAccProgress, i);
					}
					
					
				}
				else
				{
					buttons[i].Lock();
				}
			}
		}
		
		//We've already sort the array, just pass the total stars value decreasing 
		//the stars value for the sum of the levels per country
		for (int i = 0; i < maps.Length; i++)
		{
			// Example: 14 unlocked areas and capacities 10, 10 show 14 on the first map and 4 on
			// the second.
			maps[i].ShowProgress(unlockedAreaCount);
			unlockedAreaCount -= maps[i].GetMaximunProgress();
		}
		
		base.SetButtonProperties();
	}
	
	protected int MapProgressCompare(MapProgress p1, MapProgress p2)
	{
		return string.Compare(p1.name, p2.name);
	}
	
	
	protected bool AreaHasNoUnlockingConditions(int areaNumber)
	{
		bool needsKey = ScenesController.IsAreaThatNeedsKey(areaNumber);
		bool needsFacebook = ScenesController.IsAreaThatNeedsFacebook(areaNumber);
		bool hasKey = ScenesController.HasKey(areaNumber);
		bool hasShared = ScenesController.HasSharedOrLiked();
		
		
		bool fulfilledAreaConditions = true;
		if (needsKey || needsFacebook)
		{
			// Meeting either condition is enough. An area that needs only a key the player doesn't
			// hold returns false; an area with neither condition returns true.
			fulfilledAreaConditions = (needsKey && hasKey) || (needsFacebook && hasShared);
		}
		
		return fulfilledAreaConditions;
	}
	
}
