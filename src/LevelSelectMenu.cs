/*
 * Sets up the level buttons for one area. Awake finds the area data controller carried over from
 * the area menu, and the menu music. SetButtonProperties maps each sorted button to a flat level
 * number and unlocks it when the previous level is complete. Start destroys the carried controller
 * after the base setup.
 */
using UnityEngine;
using System;

public class LevelSelectMenu : SelectionMenu 
{
	public LevelDataController levelDataPrefab;
	
	protected AreaDataController areaData;
	protected MenuMusic menuMusicInstance;
	
	
	public override void Awake()
	{
		areaData = FindObjectOfType(typeof(AreaDataController)) as AreaDataController;
		
		menuMusicInstance = FindObjectOfType(typeof(MenuMusic)) as MenuMusic;
		
		base.Awake();
	}
	
	public override void Start ()
	{
		base.Start();
		
		if(areaData)
		{
			Destroy(areaData.gameObject);
		}
	}
	
	public override void InstantiateDataController(int levelToLoadNumber)
	{
		LevelDataController levelData = Instantiate(levelDataPrefab) as LevelDataController;
		levelData.SetLevelNumber(levelToLoadNumber);
		DontDestroyOnLoad(levelData.gameObject);
	}
	
	protected override void CalculatePageToDisplay()
	{
		// Example: 20 buttons on 2 pages give 10 per page, so a last level in area of 13 opens
		// page 1.
		int buttonsPerPage = Mathf.FloorToInt(buttons.Length/pages.Length);
		int targetFlatIndex = 0;
		if (areaData)
		{
			targetFlatIndex = SaveLoadController.last_level_in_area[areaData.AreaNumber];	
		}
		
		//This is true only if the pages don't overflow the button amount
		int targetPage = Mathf.FloorToInt(targetFlatIndex/buttonsPerPage);
		
		InstantMoveToPage(targetPage);
	}
	
	protected  override void SetButtonProperties()
	{
		int areaOffset = 0;
		
		if (areaData)
		{
			// Example: with 20 levels per area, area 2's fourth button (i = 3) loads level 43.
			areaOffset = areaData.AreaNumber * SaveLoadController.LEVELS_PER_AREA;	
		}
		
		
		//Sort buttons
		Array.Sort(buttons, ButtonCompare);
		
		for (int i = 0; i < buttons.Length; i++)
		{
			int levelToLoadNumber = i + areaOffset;
			buttons[i].SetLevelToLoad("Level_", levelToLoadNumber);
			buttons[i].SetParentMenu(this);
			if (menuMusicInstance)
			{
				buttons[i].SetMenuMusicInstance(menuMusicInstance);
			}
			
			if (i == 0)
			{
				buttons[0].Unlock();
			}
			else if (i > 0)
			{
				// Without loaded save data every button unlocks. Buttons past the end of the saved
				// level list get neither Lock nor Unlock.
				if (SaveLoadController.levels != null)
				{
					if (levelToLoadNumber < SaveLoadController.levels.Length)
					{
						if (SaveLoadController.levels[levelToLoadNumber - 1].complete)
						{
							buttons[i].Unlock();
						}
						else
						{
							buttons[i].Lock();
						}
					}
				}
				else
				{
					buttons[i].Unlock();
				}
			}
		}
		
		base.SetButtonProperties();
	}
}
