/*
 * On click, deletes the stored game data and then loads game data again, in that order.
 */
using UnityEngine;

public class ResetDataButton : GUI3DItem
{
	// Use this for initialization
	public override void Start()
	{
		base.Start();

		SetInputClickListener(ResetData);
	}

	private void ResetData(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		SaveLoadController.DeleteGameData();
		SaveLoadController.LoadGameData();
	}
}
