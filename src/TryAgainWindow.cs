/*
 * An end-level window that shows all three earned stars switched off.
 */
using UnityEngine;

public class TryAgainWindow : EndLevelWindow {
	public override void SetLevelData (LevelDataController lvlData){
		base.SetLevelData(lvlData);
		starOn1.SetActive(false);
		starOn2.SetActive(false);
		starOn3.SetActive(false);
	}
}
