using UnityEngine;

//control methods related to the management of level score
public class LevelDataController : MonoBehaviour {
	public LevelData data;
	
	
	//while leveldata is freezed no modification of score or time is allowed (for example, when character doesn't move)
	public bool levelIsFreezed = false;
	
	
	//--- Methods ---------------------------------------------------------------------------------------------
	
	
	//initilize the controller with data
	public void SetLevelNumber(int lvlNumber){
		// This must be called before VerifyAndSave, which reads data.number.
		data = new LevelData(lvlNumber);
	}
	
	
	//---------------------------------------------------------------------------------------------------------
	
	//verify current info versus saves level info
	public void VerifyAndSave(){
		int lvlNumber = data.number;
		
		//clean time values
		data.time = SupportMethods.FloorToIntTime(data.time);
		
		//only copyalong the values are biggers
		SaveLoadController.levels[lvlNumber].CopyDataWithConstraints(data);
		
		//save the level data
		SaveLoadController.SaveLevelData(lvlNumber);
	}
}
