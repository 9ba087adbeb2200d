/*
 * A HUD button that pauses the game and shows the scene's TooltipMenu when tapped.
 */
using UnityEngine;

public class TooltipButton : HUDButton {
	protected TooltipMenu tooltipMenu;
	
	public override void Awake() {
		base.Awake();
		
		// Awake needs a TooltipMenu in the scene and hands it this button's game controller.
		tooltipMenu = FindObjectOfType(typeof(TooltipMenu)) as TooltipMenu;
		tooltipMenu.SetGameController(gameController);
		
		SetInputClickListener( new GUI3DItem.GUI3DItemEventListener(PauseGame) );
	}
	
	public override void Start(){
		base.Start();
	}
	
	public void ActivatePauseMenu(){
		// Taps while the game is already paused do nothing.
		if (gameController.Paused) return;
		
		GlobalSoundsController.PlayButtonSound();
		gameController.PauseGame();
		tooltipMenu.Show();
	}
	
	void PauseGame( GUI3DItem item, ScreenInput touch, Vector3 touch3D ){
		ActivatePauseMenu();
	}
}
