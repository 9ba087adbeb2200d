/*
 * Area menu that opens the level panel in the same scene. It shows the player's total stars. Each
 * new area data controller is handed to the scene's LevelSelectMenuLocal, which evaluates it and
 * animates in.
 */
using UnityEngine;

public class GroupSelectMenuLocal : GroupSelectMenu
{
	public GUI3DText totalStarsText;
	
	private LevelSelectMenuLocal localLevels;
	
	public override void Awake()
	{
		localLevels = FindObjectOfType(typeof(LevelSelectMenuLocal)) as LevelSelectMenuLocal;
		base.Awake();
		
		int totalStars = ScenesController.GetTotalEarnedStars();
		if (totalStarsText)
		{
			totalStarsText.text = totalStars.ToString();
		}
	}
	
	public override void InstantiateDataController(int levelToLoadNumber)
	{
		AreaDataController areaData = Instantiate(areaDataPrefab) as AreaDataController;
		areaData.AreaNumber = levelToLoadNumber;
		
		localLevels.UpdateAreaData(areaData);
		localLevels.Show();
	}
}
