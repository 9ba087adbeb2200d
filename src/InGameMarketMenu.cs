/*
 * Shows the purchase panel for one ringed item type and turns its button taps into store
 * purchases. HighlightItem gathers the child entries on first use, shows only the one matching the
 * requested type and wires its six combo buttons to BuyCombo with the numbers 1 to 5 and -1.
 * BuyCombo maps that number to a market item and either grants a one-time trial or calls BuyItem,
 * which blocks the screen and starts the purchase. The IAPManager callbacks registered in Start
 * unblock it; on completion a coroutine waits for the manager, fills the confirmation dialogue and
 * hides the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-game market menu for buying item combos.
/// </summary>
public class InGameMarketMenu : GUI3DItem
{
	/// <summary>
	/// Tooltip component.
	/// </summary>
	public Tooltip			buttonTooltip;
	public GUI3DItem		closeButton;

	/// <summary>
	/// Entry now on show, chosen by HighlightItem; BuyCombo reads its type, so HighlightItem must
	/// have found a matching entry before any combo button is tapped.
	/// </summary>
	private InGameMarketEntry	currentItem  = null;
	protected int			tooltipIndex;

	public GUI3DText itemName;
	public GUI3DText itemNameShadow;
	public GUI3DText itemDescription;
	
	/// <summary>
	/// Filled from the child entries the first time HighlightItem finds it empty; entries assigned
	/// in the inspector are used as they are.
	/// </summary>
	public List<InGameMarketEntry> allItems = new List<InGameMarketEntry>();
	
	/// <summary>
	/// Set through SetGameController; the trial grant and AfterPurchase use its confirmation
	/// dialogue, so it must be set before either runs.
	/// </summary>
	protected GameController gameController;
	
	/// <summary>
	/// The block screen.
	/// </summary>
	public GameObject		blockScreen;

	public override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Block game menu.
	/// </summary>
	public void BlockScreen()
	{
		if(blockScreen!=null)
		{
			blockScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unblock game menu.
	/// </summary>
	public void UnBlockScreen()
	{
		if(blockScreen!=null)
		{
			blockScreen.SetActive(false);
		}
	}

	/// <summary>
	/// Highlight the specified it.
	/// </summary>
	/// <param name="it">It.</param>
	public void HighlightItem(RingedItemsType it)
	{
		// GetComponentsInChildren without arguments returns only active children, so the entries
		// must be active on this first call; they are hidden right after, and an empty result logs
		// an error and stops.
		if(allItems.Count==0)
		{
			allItems = new List<InGameMarketEntry>(GetComponentsInChildren<InGameMarketEntry>());
			foreach(var m in allItems)
			{
				m.gameObject.SetActive(false);
			}
			if(allItems.Count==0)
			{
				Debug.LogError("No items");
				return;
			}
		}

		foreach(var m in allItems)
		{
			m.gameObject.SetActive(false);
		}

		currentItem = null;
		// Only FREEZE has a case, so any other type leaves every entry hidden and currentItem
		// null.
		switch(it)
		{
		case RingedItemsType.FREEZE:
			foreach(var m in allItems)
			{
				m.gameObject.SetActive(false);
				// The first matching entry wins and the loop stops there, so later duplicates stay
				// hidden; the match is moved to the menu's own position.
				if(m.itemType == it)
				{
					m.gameObject.SetActive(true);
					currentItem = m;
					currentItem.transform.position = transform.position;
					break;
				}
			}
			
			if(currentItem == null)
			{
				return;	
			}
			
			// The six buttons are rewired on every show, passing 1, 2, 3, 4, 5 and -1 to BuyCombo
			// through BuyCombo1 to BuyCombo4, BuyComboInf and BuyComboTry.
			currentItem.combo1Button.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyCombo1));
			currentItem.combo2Button.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyCombo2));
			currentItem.combo3Button.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyCombo3));
			currentItem.combo4Button.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyCombo4));
			currentItem.comboInfButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyComboInf));
			currentItem.comboTryButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.BuyComboTry));
			
			itemName.text = currentItem.itemName;
			itemNameShadow.text = currentItem.itemName;
			itemDescription.text = currentItem.itemDescription;
			
			// With no network reachability the description turns red; otherwise it gets RGB 81,
			// 53, 0 on a 0 to 255 scale.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				itemDescription.GetComponent<TextMesh>().color = Color.red;
			}
			else
			{
				itemDescription.GetComponent<TextMesh>().color = new Color(81/255f,53/255f,0);
			}
			
			currentItem.SetComboPrice();
			break;
		}
	}
	
	/// <summary>
	/// The start method is called once per instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		// Failed purchases use the cancel handler, so both only unblock the screen; OnDestroy
		// removes the same three subscriptions.
		closeButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.HideMenu));
		UnBlockScreen();

		IAPManager.RegisterPurchaseCompleteFunction(onPurchased);
		IAPManager.RegisterPurchaseCancelledFunction(onPurchaseCancel);
		IAPManager.RegisterPurchaseFailedFunction(onPurchaseCancel);
	}

	/// <summary>
	/// Sets the game controller.
	/// </summary>
	/// <param name="gController">G controller.</param>
	public void SetGameController(GameController gController)
	{
		gameController = gController;
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void ShowAtStart(HelpController.TooltipType tType)
	{
		gameObject.SetActive(true);
	}
	
	public void Show()
	{
		tooltipIndex = 0;
		closeButton.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		// The lookup goes through transform.parent, so the menu needs a parent; an EndLevelWindow
		// there gets its texts turned back on.
		EndLevelWindow endLevelWindow = transform.parent.GetComponent<EndLevelWindow>();
		if (endLevelWindow != null) {
			endLevelWindow.ChangeGUITextsStatus(true);		
		}
	}
	
	/// <summary>
	/// Handle a touch on hide menu button.
	/// </summary>
	/// <param name="item">close button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	protected void HideMenu(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		Hide();
	}
	
	protected void BuyCombo1(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		BuyCombo(1);
	}
	
	protected void BuyCombo2(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		BuyCombo(2);
	}
	
	protected void BuyCombo3(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		BuyCombo(3);
	}
	
	protected void BuyCombo4(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		BuyCombo(4);
	}
	
	protected void BuyComboInf(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		// The unlimited combo hides the menu at once, without waiting for the store; the other
		// combos keep it open until the purchase completes.
		BuyCombo(5);
		Hide();
	}
	
	protected void BuyComboTry(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		GlobalSoundsController.PlayButtonSound();
		BuyCombo(-1);
	}

	protected void BuyCombo(int number)
	{
		// For a FREEZE entry, 1 to 4 become FREEZE_COMBO1 to FREEZE_COMBO4, 5 becomes
		// FREEZE_COMBOU and -1 the free trial; any other number does nothing.
		switch(currentItem.itemType)
		{
		case RingedItemsType.FREEZE:
			if(number == 1)
			{
				BuyItem(MarketItemsType.FREEZE_COMBO1);
			}
			else if(number == 2)
			{
				BuyItem(MarketItemsType.FREEZE_COMBO2);
			}
			else if(number == 3)
			{
				BuyItem(MarketItemsType.FREEZE_COMBO3);
			}
			else if(number == 4)
			{
				BuyItem(MarketItemsType.FREEZE_COMBO4);
			}
			else if(number == 5)
			{
				BuyItem(MarketItemsType.FREEZE_COMBOU);
			}
			else if(number == -1)
			{
				// The trial runs only while IAPManager reports it not yet bought: it records one
				// FREEZE_TRY and adds the FREEZE_COMBO1 uses that RingedItemsQuantity lists for
				// FREEZE_TRY, with no store purchase and no screen block, then updates the
				// dialogue counter and the freeze button.
				if(!IAPManager.HasBoughtTryFreezer())
				{
					IAPManager.AddItem(MarketItemsType.FREEZE_TRY, 1);
					IAPManager.AddItem(MarketItemsType.FREEZE_COMBO1, IAPManager.RingedItemsQuantity[MarketItemsType.FREEZE_TRY]);
					
					gameController.ConfirmationDialogue.SetRemainingItems(IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
					gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
					Singleton<FreezeItemButton>.Instance.Refresh();
					Hide();
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Buys the item.
	/// </summary>
	public void BuyItem(MarketItemsType itemType)
	{
		// Both early exits return before BlockScreen, so no callback is needed to clear the
		// screen.
		if(!IAPManager.IsIAPServiceEnabled())
		{
			Debug.Log("IAP service is not initialized, cannot buy item \""+itemType+"\"");
			return;
		}

		if(itemType == MarketItemsType.NULL)
		{
			Debug.LogError("Item is null.", gameObject);
			return;
		}

		// The block stays up until one of the callbacks registered in Start calls UnBlockScreen.
		BlockScreen();
		if (IAPManager.GetPurchasableItemType(itemType) == IAPPurchaseType.Consumable) 
		{
			IAPManager.InitiatePurchase(itemType);
		}
		
		else if (IAPManager.GetPurchasableItemType(itemType) == IAPPurchaseType.NonConsumable) 
		{
			if (!IAPManager.HasBoughtItem(itemType)) 
			{
				IAPManager.InitiatePurchase(itemType);
			}
			else 
			{
				Debug.Log("Item \""+itemType+"\" has already been purchased.");
			}
		}
	}

	private void OnDestroy()
	{
		IAPManager.UnRegisterPurchaseCompleteFunction(onPurchased);
		IAPManager.UnRegisterPurchaseCancelledFunction(onPurchaseCancel);
		IAPManager.UnRegisterPurchaseFailedFunction(onPurchaseCancel);
	}
	
	
	void onPurchased(PurchaseEvent e)
	{
		UnBlockScreen();

		// Unblocking comes before the null check so that a null event still clears the screen.
		if (e == null) {
			return;	
		}

		StartCoroutine(OnPurchased(e.PurchasedItem));
	}
	
	private IEnumerator OnPurchased(PurchasableItem item)
	{
		float startTime = Time.unscaledTime;
		// Polls every 0.1 s until IAPManager sets its finished flag or 2 s of unscaled time pass;
		// the dialogue is filled only if the flag was set, and the flag is reset either way so the
		// next purchase waits afresh.
		while(!Singleton<IAPManager>.Instance.iapPurchasedFinished && Time.unscaledTime - startTime < 2)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if(Singleton<IAPManager>.Instance.iapPurchasedFinished)
		{
			AfterPurchase(item.Id);
		}
		Singleton<IAPManager>.Instance.iapPurchasedFinished = false;
		Hide();
	}
	
	private void onPurchaseFail(PurchasableItem i)
	{
		UnBlockScreen();

		if (i == null) {
			return;	
		}
	}
	
	private void onPurchaseCancel(PurchasableItem item) 
	{
		Debug.Log("Cancelled");
		UnBlockScreen();
	}

	/// <summary>
	/// Opens the confirmation dialogue and matches the store ID against each freeze combo's ID;
	/// combos 1 to 4 all show the remaining FREEZE_COMBO1 count, while the unlimited combo shows
	/// UNLIMITED. An ID that matches none leaves the dialogue open with whatever it held before.
	/// </summary>
	private void AfterPurchase(string itemID)
	{

		gameController.ConfirmationDialogue.gameObject.SetActive(true);
		if(itemID ==  IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBO1])
		{
			gameController.ConfirmationDialogue.SetRemainingItems(IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
			Singleton<FreezeItemButton>.Instance.Refresh();
		}
		else if(itemID ==  IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBO2])
		{
			gameController.ConfirmationDialogue.SetRemainingItems(IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
			Singleton<FreezeItemButton>.Instance.Refresh();
		}
		else if(itemID ==  IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBO3])
		{
			gameController.ConfirmationDialogue.SetRemainingItems(IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
			Singleton<FreezeItemButton>.Instance.Refresh();
		}
		else if(itemID ==  IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBO4])
		{
			gameController.ConfirmationDialogue.SetRemainingItems(IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1));
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
			Singleton<FreezeItemButton>.Instance.Refresh();
		}
		else if(itemID ==  IAPManager.MarketItemsID[MarketItemsType.FREEZE_COMBOU])
		{
			gameController.ConfirmationDialogue.SetRemainingItems("UNLIMITED");
			gameController.ConfirmationDialogue.SetItemImage(RingedItemsType.FREEZE);
			Singleton<FreezeItemButton>.Instance.Refresh();
		}
	}
}
