/*
 * A locked-level panel whose market button plays a sound, shows the parent menu's loading curtain,
 * sets the return-to-level-selection flag and loads the market scene.
 */
using UnityEngine;

public class LevelSelectNeedsKeyMsg : LevelSelectUnlockList
{
    public LevelSelectUnlockObjective objectiveKey;
    public GUI3DItem gotoMarketButton;

    private void Awake()
    {
        gotoMarketButton.SetInputClickListener(GoToMarket);
    }

    protected void GoToMarket(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        GlobalSoundsController.PlayButtonSound();
        parentMenu.ShowLoadingCourtain();
        ScenesController.returnToLevelSelection = true;
        Application.LoadLevel(ScenesController.MARKET_SCREEN);
    }
}
