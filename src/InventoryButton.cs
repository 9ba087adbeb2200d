/*
 * A button that offers the freeze item. A tap checks IAPManager. If the unlimited freezer is
 * bought or items are left, it opens the game controller's confirmation dialogue; otherwise it
 * opens the market menu on the freeze item. Accepting in that dialogue spends one item, turns on
 * time freeze and restarts the level. Cancelling just closes the dialogue.
 */
using UnityEngine;

public class InventoryButton : GUI3DItem {
	
	public GameController gameController;
	private LoadingCourtain loadingCourtain;
	
	
	/// <summary>
	/// Setting through this property, not the public field, is what hooks the dialogue's accept and
	/// cancel buttons to the freeze handlers.
	/// </summary>
	public GameController GameController {
		set {
			gameController = value;
			gameController.ConfirmationDialogue.acceptButton.SetInputClickListener(new GUI3DItemEventListener(AcceptFreezeItemUse));
			gameController.ConfirmationDialogue.cancelButton.SetInputClickListener(new GUI3DItemEventListener(CancelFreezeItemUse));
		}
	}
	
	public override void Awake() {
		base.Awake();
	}
	
	public override void Start () {
		base.Start();
		
		// Start needs gameController to be set already, because the curtain and the market menu
		// both come from it. The market menu starts hidden.
		loadingCourtain = gameController.LoadingCourtain;
		loadingCourtain.Hide();
		
		SetInputClickListener(new GUI3DItemEventListener(TryToUseItem));
		
		if (gameController.MarketMenu != null){
			gameController.MarketMenu.gameObject.SetActive(false);
		}
		
	}
	
	void OnEnable () {
	}
	
	void TryToUseItem(GUI3DItem item, ScreenInput touch, Vector3 touch3D){
		GlobalSoundsController.PlayButtonSound();
		// The dialogue is closed first so it does not stay up when the market menu path is taken.
		gameController.ConfirmationDialogue.gameObject.SetActive(false);
		
		bool hasBoughtUnlimitedFreezer = IAPManager.HasBoughtUnlimitedFreezer();
		int freezerAmount = IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1);
		if (hasBoughtUnlimitedFreezer){
			gameController.ConfirmationDialogue.gameObject.SetActive(true);
			gameController.ConfirmationDialogue.SetRemainingItems("UNLIMITED");	
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);

		}
		else if( freezerAmount > 0){
			gameController.ConfirmationDialogue.gameObject.SetActive(true);
			gameController.ConfirmationDialogue.SetRemainingItems(freezerAmount);
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);

		}
		else {
			if (gameController.MarketMenu != null){
				gameController.MarketMenu.gameObject.SetActive(true);
				gameController.MarketMenu.HighlightItem(RingedItemsType.FREEZE);
			}
		}
	}
	
	public void AcceptFreezeItemUse(GUI3DItem item, ScreenInput touch, Vector3 touch3D){
		GlobalSoundsController.PlayButtonSound();
		// The item is spent before the level restarts, so the restarted run begins with the freeze
		// flag set and one fewer item.
		IAPManager.UseItem(MarketItemsType.FREEZE_COMBO1);
		gameController.TimeFreeze = true;
		gameController.ConfirmationDialogue.gameObject.SetActive( false );
		gameController.RestartLevel();
	}
	
	public void CancelFreezeItemUse(GUI3DItem item, ScreenInput touch, Vector3 touch3D){
		GlobalSoundsController.PlayButtonSound();
		gameController.ConfirmationDialogue.gameObject.SetActive( false );
	}
	
	void TryToUseFreezeItem(GUI3DItem item, ScreenInput touch, Vector3 touch3D){
		GlobalSoundsController.PlayButtonSound();
		gameController.ConfirmationDialogue.gameObject.SetActive( true );
	}

	protected void ShowLoadingCourtain(){
		Time.timeScale = 1;
		loadingCourtain.Show();
	}
}
