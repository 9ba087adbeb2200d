using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// RESTORE_PURCHASES has no entry in the dictionaries below, so indexer lookups such as
/// InitiatePurchase or GetPurchasableItemPrice throw KeyNotFoundException for it.
/// </summary>
public enum MarketItemsType {NULL,KEY_UNLOCKALL,KEY_UNLOCKAREA1,KEY_UNLOCKAREA2,FREEZE_COMBO1,FREEZE_COMBO2,FREEZE_COMBO3,FREEZE_COMBO4,FREEZE_COMBOU,FREEZE_TRY,FREEZE_SHARE,CAPTAIN_KEY,RESTORE_PURCHASES}


/// <summary>
/// In app purchase types.
/// Lets the script know how the iap behave
/// </summary>
public enum IAPPurchaseType {Consumable = 0,NonConsumable = 1,Subscription = 2,Null = 3}

/// <summary>
/// Manages the in app purchases and the items the player owns. Item quantities are stored as player prefs
/// </summary>
public class IAPManager: Singleton<IAPManager>
{
	public const string HasBoughtAnyItemPlayerPref = "HasBoughtAnyItem";
	private PurchasableItem[] items;

	/// <summary>
	/// Store product ids; AfterPurchase identifies a purchase by comparing against these strings.
	/// </summary>
	public static Dictionary<MarketItemsType,string> MarketItemsID = new Dictionary<MarketItemsType, string>{
		{MarketItemsType.NULL, "NULL"},
		{MarketItemsType.KEY_UNLOCKALL,"com.galvinia.ringed.mastergoldkey"},
		{MarketItemsType.KEY_UNLOCKAREA1, "com.galvinia.ringed.bronzekeychain"},
		{MarketItemsType.KEY_UNLOCKAREA2, "com.galvinia.ringed.silverkeychain"},
		{MarketItemsType.FREEZE_COMBO1, "com.galvinia.ringed.freezerx3"},
		{MarketItemsType.FREEZE_COMBO2, "com.galvinia.ringed.freezerx10"},
		{MarketItemsType.FREEZE_COMBO3, "com.galvinia.ringed.freezerx18"},
		{MarketItemsType.FREEZE_COMBO4, "com.galvinia.ringed.freezerx45"},
		{MarketItemsType.FREEZE_COMBOU, "com.galvinia.ringed.freezerxinf"},
		{MarketItemsType.FREEZE_TRY, "com.galvinia.ringed.freezerxtry"},
		{MarketItemsType.FREEZE_SHARE, "com.galvinia.ringed.freezerxshare"},
		{MarketItemsType.CAPTAIN_KEY, "com.galvinia.ringed.captainkey"}
	};

	/// <summary>
	/// Units granted per purchase. AfterPurchase reads only the freezer pack entries; buying
	/// FREEZE_COMBO3 adds 18 freezers.
	/// </summary>
	public static Dictionary<MarketItemsType,int> RingedItemsQuantity = new Dictionary<MarketItemsType, int>{
		{MarketItemsType.NULL, 0},
		{MarketItemsType.KEY_UNLOCKALL,0},
		{MarketItemsType.KEY_UNLOCKAREA1,0},
		{MarketItemsType.KEY_UNLOCKAREA2,0},
		{MarketItemsType.FREEZE_COMBO1,3},
		{MarketItemsType.FREEZE_COMBO2,10},
		{MarketItemsType.FREEZE_COMBO3,18},
		{MarketItemsType.FREEZE_COMBO4,45},
		{MarketItemsType.FREEZE_COMBOU,-100}, //Unlimited
		{MarketItemsType.FREEZE_TRY,1},
		{MarketItemsType.FREEZE_SHARE,1},
		{MarketItemsType.CAPTAIN_KEY,0}
	};

	/// <summary>
	/// Save keys for CryptoPlayerPrefs. The four freezer packs share one key, so they are stored as
	/// a single counter.
	/// </summary>
	public static Dictionary<MarketItemsType,string> RingedItemsPlayerPref = new Dictionary<MarketItemsType, string>{
		{MarketItemsType.NULL, "NULL"},
		{MarketItemsType.KEY_UNLOCKALL,"HAS_KEYUNLOCKALL"},
		{MarketItemsType.KEY_UNLOCKAREA1,"HAS_KEYUNLOCKAREA1"},
		{MarketItemsType.KEY_UNLOCKAREA2,"HAS_KEYUNLOCKAREA2"},
		{MarketItemsType.FREEZE_COMBO1, "NUMBER_OF_FREEZERS"},
		{MarketItemsType.FREEZE_COMBO2, "NUMBER_OF_FREEZERS"},
		{MarketItemsType.FREEZE_COMBO3, "NUMBER_OF_FREEZERS"},
		{MarketItemsType.FREEZE_COMBO4, "NUMBER_OF_FREEZERS"},
		{MarketItemsType.FREEZE_COMBOU, "HAS_UNLIMITED_FREEZERS"}, //Unlimited
		{MarketItemsType.FREEZE_TRY, "GOT_TRY_FREEZER"},
		{MarketItemsType.FREEZE_SHARE, "SHARED_FOR_FREEZER"},
		{MarketItemsType.CAPTAIN_KEY, "HAS_CAPTAIN_KEY"}
	};

	/// <summary>
	/// In-memory counts, shared by all instances because the field is static. Only listed types can
	/// be held: AddItem and SetItem ignore others, and HasItem reports false for them.
	/// FREEZE_COMBO2 to FREEZE_COMBO4 are absent, so all freezer packs accumulate in FREEZE_COMBO1.
	/// </summary>
	public static Dictionary<MarketItemsType,int>RingedItemsDB = new Dictionary<MarketItemsType, int>{
		{MarketItemsType.FREEZE_COMBO1, 0},
		{MarketItemsType.KEY_UNLOCKAREA1, 0},
		{MarketItemsType.KEY_UNLOCKAREA2, 0},
		{MarketItemsType.KEY_UNLOCKALL, 0},
		{MarketItemsType.FREEZE_TRY, 0},
		{MarketItemsType.FREEZE_SHARE, 0},
		{MarketItemsType.FREEZE_COMBOU, 0},
		{MarketItemsType.CAPTAIN_KEY, 0}
	};

	/// <summary>
	/// Set once a purchase's counts are applied; cleared three seconds after a transaction restore.
	/// </summary>
	public bool iapPurchasedFinished;

	protected override void Awake ()
	{
		base.Awake();
		// Kept across scene loads; counts are also saved on every change, not only in OnDestroy.
		DontDestroyOnLoad (this);
	}
	
	void Start () 
	{
		// Persists 1 for both area keys before loading, so the load reads 1 back and both areas
		// are owned on every start.
		SetItem(MarketItemsType.KEY_UNLOCKAREA1,1);
		SetItem(MarketItemsType.KEY_UNLOCKAREA2,1);
		UnibillStart();
		// Runs even when UnibillStart disabled the object, since deactivating doesn't end this
		// call.
		LoadItemsFromPlayerPrefs();
		// Either the loaded count or the stored pref above zero unlocks all levels.
		if(HasBoughtItem(MarketItemsType.CAPTAIN_KEY ) || CryptoPlayerPrefs.GetInt(RingedItemsPlayerPref[MarketItemsType.CAPTAIN_KEY],0) > 0)
		{
			ScenesController.UnlockAllLevels = true;
		}
	}

	/// <summary>
	/// Initialises the unibill service.
	/// </summary>
	private void UnibillStart()
	{
		// Without the inventory resource, the object is disabled and no purchase events are
		// subscribed, so AfterPurchase never runs.
		if (Resources.Load("unibillInventory.json") == null)
		{
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}
		
		// These events are static; subscribing again would make each handler run twice.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		// add our purchase listener
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Debug.Log("Trying ot initialise Unibill");
		// Start Unibill
		Unibiller.Initialise ();
	}

	/// <summary>
	/// Raises the biller ready event.
	/// </summary>
	/// <param name="state">State.</param>
	void onBillerReady(UnibillState state)
	{
		Debug.Log("onBillerReady:" + state);
		
		// fetch the purchasable items
		items = Unibiller.AllPurchasableItems; 
		
		// The first-play save happens only when the biller reports ready.
		if (SaveLoadController.firstTimePlay) {
			SaveLoadController.SaveFirstPlay ();
		}
	}

	/// <summary>
	/// Raises the transactions restored event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	void onTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
		CheckIfAnythingWasBought();
		// Invoke finds the method by name, so renaming ResetParcheVariable silently breaks the
		// reset.
		Invoke("ResetParcheVariable",3);
	}

	/// <summary>
	/// Resets the purchase finished flag.
	/// </summary>
	void ResetParcheVariable()
	{
		iapPurchasedFinished = false;
	}

	/// <summary>
	/// Handles a completed purchase and sets the purchase finished flag
	/// </summary>
	/// <param name="e">The purchase event that was passed on the method</param>
	void onPurchased(PurchaseEvent e)
	{
		if (e == null) {
			return;
		}

		PurchasableItem purchasedItem = e.PurchasedItem;
		// Plain PlayerPrefs, not CryptoPlayerPrefs; CheckIfAnythingWasBought reads it the same
		// way.
		PlayerPrefs.SetInt (HasBoughtAnyItemPlayerPref, 1);
		AfterPurchase (purchasedItem.Id);
		// Set after AfterPurchase so anyone polling the flag sees updated counts.
		iapPurchasedFinished = true;
	}

	void onCancelled(PurchasableItem item)
	{
		Debug.Log("Purchase cancelled: " + item.Id);
	}

	void onFailed(PurchasableItem item)
	{
		Debug.Log("Purchase failed: " + item.Id);
	}

	#region API functions
	public static bool IsIAPServiceEnabled()
	{
		return Unibiller.Initialised;
	}

	/// <summary>
	/// Gets the purchase count.
	/// </summary>
	/// <returns>The purchase count.</returns>
	/// <param name="pItem">P item.</param>
	public static int GetPurchaseCount(string pItem)
	{
		return Unibiller.GetPurchaseCount (pItem);
	}

	/// <summary>
	/// Requests the purchasable item type. returns Null when no itemId was found
	/// </summary>
	/// <returns>The purchasable item type.</returns>
	/// <param name="type">Item type.</param>
	public static IAPPurchaseType GetPurchasableItemType(MarketItemsType type)
	{
		string iapID;
		if (MarketItemsID.TryGetValue (type, out iapID)) 
		{
			return GetPurchasableItemType (iapID);
		} else {
			return IAPPurchaseType.Null;
		}
	}

	/// <summary>
	/// Gets the type of the purchasable item.
	/// </summary>
	/// <returns>The purchasable item type.</returns>
	/// <param name="itemName">Item name.</param>
	public static IAPPurchaseType GetPurchasableItemType(string itemName)
	{
		PurchasableItem pItem = Unibiller.GetPurchasableItemById (itemName);
		// An unregistered id logs an error and still returns Consumable; Null comes only from the
		// enum overload.
		IAPPurchaseType type = IAPPurchaseType.Consumable;
		
		if (pItem != null) {
			switch (pItem.PurchaseType) {
			case PurchaseType.Consumable:
				type = IAPPurchaseType.Consumable;
				break;
			case PurchaseType.NonConsumable:
				type = IAPPurchaseType.NonConsumable;
				break;
			case PurchaseType.Subscription:
				type = IAPPurchaseType.Subscription;
				break;
			default:
				type = IAPPurchaseType.Consumable;
				break;
			}
			return type;			
		} else {
			Debug.LogError ("No item is registered by the name: \"" + itemName + "\"");
			return type;
		}
	}

	/// <summary>
	/// Requests the name of the purchasable item.
	/// </summary>
	/// <returns>The purchasable item name. returns an empty string when no itemId was found</returns>
	/// <param name="type">Item type.</param>
	public static string GetPurchasableItemName(MarketItemsType type)
	{
		string iapID;
		if (MarketItemsID.TryGetValue (type, out iapID)) 
		{
			PurchasableItem pItem = Unibiller.GetPurchasableItemById (iapID);
			if (pItem != null) {
				return pItem.name; 
			} else {
				Debug.LogError ("No item is registered by the name: \"" + iapID + "\"");
			}
		} 
		return string.Empty;
	}

	/// <summary>
	/// Gets the name of the purchasable item.
	/// </summary>
	/// <returns>The purchasable item name. Returns an empty string if no such itemID was found</returns>
	/// <param name="itemID">Item I.</param>
	public static string GetPurchasableItemName(string itemID)
	{
		PurchasableItem pItem = Unibiller.GetPurchasableItemById (itemID);
		
		if (pItem != null) {
			return pItem.name; 
		} else {
			Debug.LogError ("No item is registered by the name: \"" + itemID + "\"");
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the purchasable item description.
	/// </summary>
	/// <returns>The purchasable item description. Returns an empty string if no such itemID was found</returns>
	/// <param name="itemID">Item I.</param>
	public static string GetPurchasableItemDescription(string itemID)
	{
		PurchasableItem pItem = Unibiller.GetPurchasableItemById (itemID);
		
		if (pItem != null) {
			return pItem.description; 
		} else {
			Debug.LogError ("No item is registered by the name: \"" + itemID + "\"");
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the purchasable item price.
	/// </summary>
	/// <returns>The purchasable item price. Can return NULL if not such itemID was not found</returns>
	/// <param name="itemType">Item type.</param>
	public static string GetPurchasableItemPrice(MarketItemsType itemType)
	{
		// The indexer throws for types missing from MarketItemsID; an unregistered id returns null
		// instead.
		string iapID = MarketItemsID [itemType];
		
		PurchasableItem pItem = Unibiller.GetPurchasableItemById (iapID);
		
		if (pItem != null) {
			return pItem.localizedPriceString; 
		} else {
			Debug.LogError ("No item is registered by the name: \"" + iapID + "\"");
			return null;
		}
	}

	public static string GetPurchasableItemPrice(string itemID)
	{
		PurchasableItem pItem = Unibiller.GetPurchasableItemById (itemID);
		
		if (pItem != null) {
			return pItem.localizedPriceString; 
		} else {
			Debug.LogError ("No item is registered by the name: \"" + itemID + "\"");
			return null;
		}
	}

	/// <summary>
	/// Invokes the requested purchase.
	/// </summary>
	/// <param name="itemType">Item type.</param>
	public static void InitiatePurchase(MarketItemsType itemType)
	{
		// The result arrives through the purchase events, not as a return value.
		Unibiller.initiatePurchase(MarketItemsID[itemType], string.Empty);
	}

	/// <summary>
	/// Restores the transactions.
	/// </summary>
	public static void RestoreTransactions()
	{
		Unibiller.restoreTransactions();
	}

	//register and unregister the functions that should be invoked on the purchase events
	public static void RegisterPurchaseCompleteFunction(Action<PurchaseEvent> callback)
	{
		// The events are static and outlive the caller; remove a handler with the matching
		// UnRegister call, once per registration.
		Unibiller.onPurchaseCompleteEvent += callback;
	}
	
	public static void UnRegisterPurchaseCompleteFunction(Action<PurchaseEvent> callback)
	{
		Unibiller.onPurchaseCompleteEvent -= callback;
	}
	
	public static void RegisterPurchaseCancelledFunction(Action<PurchasableItem> callback)
	{
		Unibiller.onPurchaseCancelled += callback;
	}
	
	public static void UnRegisterPurchaseCancelledFunction(Action<PurchasableItem> callback)
	{
		Unibiller.onPurchaseCancelled -= callback;
	}
	
	public static void RegisterTransactionRestoreFunction(Action<bool> callback)
	{
		Unibiller.onTransactionsRestored += callback; 
	}
	
	public static void UnRegisterTransactionRestoreFunction(Action<bool> callback)
	{
		Unibiller.onTransactionsRestored -= callback; 
	}
	
	public static void RegisterPurchaseFailedFunction(Action<PurchasableItem> callback)
	{
		Unibiller.onPurchaseFailed += callback;
	}
	
	public static void UnRegisterPurchaseFailedFunction(Action<PurchasableItem> callback)
	{
		Unibiller.onPurchaseFailed -= callback;
	}
	#endregion 
	void OnDestroy()
	{
		SaveItemsToPlayerPrefs ();
	}

	static void SaveItemToPlayerPrefs(MarketItemsType item)
	{
		// Callers check RingedItemsDB first, and every DB key also has a pref key, so neither
		// lookup throws.
		CryptoPlayerPrefs.SetInt (RingedItemsPlayerPref [item], RingedItemsDB [item]);
	}

	#region Item Logic
	/// <summary>
	/// Determines if the player has an item.
	/// </summary>
	/// <returns><c>true</c> if the player has the item ; otherwise, <c>false</c>.</returns>
	/// <param name="item">Item.</param>
	public static bool HasItem(MarketItemsType item)
	{
		int ammountOfMarketItems = 0;
		// Unlisted types and counts of zero or below report false.
		if(RingedItemsDB.TryGetValue(item,out ammountOfMarketItems) && ammountOfMarketItems> 0)
		{
			return true;
		}
		return false;
	}

	public static int NumberOfRemainingItem(MarketItemsType item)
	{
		int ammountOfMarketItems = 0;
		// Freezer packs other than FREEZE_COMBO1 report 0, since their units are counted there.
		if(RingedItemsDB.TryGetValue(item,out ammountOfMarketItems))
		{
			return ammountOfMarketItems;
		}
		return 0;
	}
	/// <summary>
	/// Uses one unit of an item from the Dictionary, if the player has any
	/// </summary>
	/// <returns><c>true</c>, if item was used, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public static bool UseItem(MarketItemsType item)
	{
		int ammountOfMarketItems = 0;
		// The count never goes below zero, and the new count is persisted at once.
		if(RingedItemsDB.TryGetValue(item,out ammountOfMarketItems) && ammountOfMarketItems > 0)
		{

			RingedItemsDB[item]--;
			SaveItemToPlayerPrefs(item);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Adds an itemItem to the Dictionary.
	/// </summary>
	/// <param name="item">Item to add.</param>
	/// <param name="q">quantity to add.</param>
	public static void AddItem(MarketItemsType item,int q)
	{
		if(RingedItemsDB.ContainsKey(item))
		{
			// There is no clamping: a negative q lowers the count.
			RingedItemsDB[item] += q;
			SaveItemToPlayerPrefs(item);
		}
	}

	/// <summary>
	/// set the value of an item in the Dictionary.
	/// </summary>
	/// <param name="item">Item to set.</param>
	/// <param name="q">quantity to set.</param>
	public static void SetItem(MarketItemsType item,int q)
	{
		if(RingedItemsDB.ContainsKey(item))
		{
			RingedItemsDB[item] = q;
			SaveItemToPlayerPrefs(item);
		}
	}
	#endregion

	#region Save / Load Dictionaries
	/// <summary>
	/// Loads items in the dictionary from the playerPrefs.
	/// </summary>
	private void LoadItemsFromPlayerPrefs()
	{
		// Keys are copied first because assigning into the dictionary while enumerating Keys
		// invalidates the enumerator. A missing pref loads as 0.
		List<MarketItemsType> items = new List<MarketItemsType>(RingedItemsDB.Keys);
		
		foreach(MarketItemsType item in items)
		{
			RingedItemsDB[item] = CryptoPlayerPrefs.GetInt(RingedItemsPlayerPref[item],0);
		}
	}

	/// <summary>
	/// Saves items in the Dictionary to playerPrefs. No need to call it since the OnDestroy event calls it
	/// </summary>
	private void SaveItemsToPlayerPrefs()
	{
		foreach(MarketItemsType item in RingedItemsDB.Keys)
		{
			CryptoPlayerPrefs.SetInt(RingedItemsPlayerPref[item],RingedItemsDB[item]);
		}
	}
	#endregion
	#region Player Check methods
	/// <summary>
	/// Determines if has bought item the specified itemType.
	/// </summary>
	/// <returns><c>true</c> if has bought item the specified itemType; otherwise, <c>false</c>.</returns>
	/// <param name="itemType">Item type.</param>
	public static bool HasBoughtItem(MarketItemsType itemType)
	{
		// Based on the current count, so a used-up FREEZE_TRY reads as not bought.
		return HasItem(itemType);
	}

	public static bool HasBoughtUnlimitedFreezer()
	{
		return HasBoughtItem(MarketItemsType.FREEZE_COMBOU);
	}
	
	public static bool HasBoughtTryFreezer()
	{
		return HasBoughtItem(MarketItemsType.FREEZE_TRY);
	}
	
	public static bool HasBoughtShareFreezer()
	{
		return HasBoughtItem(MarketItemsType.FREEZE_SHARE);
	}
	#endregion
	#region Gameplay methods
	//handling the result of the various purchases
	public void AfterPurchase(string itemID)
	{
		//handling the result based on the item id
		if(itemID == MarketItemsID[MarketItemsType.KEY_UNLOCKALL])
		{
			// The master key also grants FREEZE_COMBO1's quantity, 3 freezers.
			AddItem(MarketItemsType.KEY_UNLOCKALL,1);
			AddItem (MarketItemsType.FREEZE_COMBO1,RingedItemsQuantity[MarketItemsType.FREEZE_COMBO1]);
		}
		else if( itemID == MarketItemsID[MarketItemsType.KEY_UNLOCKAREA1])
		{
			Debug.Log("Compre una llave de bronce");
			SetItem(MarketItemsType.KEY_UNLOCKAREA1,1);
		}
		else if( itemID == MarketItemsID[MarketItemsType.KEY_UNLOCKAREA2])
		{
			SetItem(MarketItemsType.KEY_UNLOCKAREA2,1);
			CryptoPlayerPrefs.SetInt(RingedItemsPlayerPref[MarketItemsType.KEY_UNLOCKAREA2],1);
		}
		else if( itemID == MarketItemsID[MarketItemsType.FREEZE_COMBO1])
		{
			AddItem(MarketItemsType.FREEZE_COMBO1, RingedItemsQuantity[MarketItemsType.FREEZE_COMBO1]);
		}
		else if( itemID == MarketItemsID[MarketItemsType.FREEZE_COMBO2])
		{
			// Added to FREEZE_COMBO1, the only freezer pack key in RingedItemsDB; FREEZE_COMBO2
			// adds 10.
			AddItem(MarketItemsType.FREEZE_COMBO1, RingedItemsQuantity[MarketItemsType.FREEZE_COMBO2]);
		}
		else if( itemID == MarketItemsID[MarketItemsType.FREEZE_COMBO3])
		{
			AddItem(MarketItemsType.FREEZE_COMBO1, RingedItemsQuantity[MarketItemsType.FREEZE_COMBO3]);
		}
		else if( itemID == MarketItemsID[MarketItemsType.FREEZE_COMBO4])
		{
			AddItem(MarketItemsType.FREEZE_COMBO1, RingedItemsQuantity[MarketItemsType.FREEZE_COMBO4]);
		}
		else if( itemID == MarketItemsID[MarketItemsType.FREEZE_COMBOU])
		{
			// Set to 1 rather than added, so repeat purchases don't raise the count.
			SetItem (MarketItemsType.FREEZE_COMBOU,1);
		}
		else if( itemID == MarketItemsID[MarketItemsType.CAPTAIN_KEY])
		{
			SetItem (MarketItemsType.CAPTAIN_KEY,1);
			// Unlocks immediately; Start reapplies it on later runs from the stored key.
			ScenesController.UnlockAllLevels = true;
		}
	}

	/// <summary>
	/// returns true if a purchase have been carried out
	/// </summary>
	/// <returns><c>true</c>, if there was something bought, <c>false</c> if nothing was bought so far.</returns>
	public static bool CheckIfAnythingWasBought()
	{
		// Reads the plain PlayerPrefs flag written in onPurchased; 0 when it was never set.
		return SupportMethods.IntToBool(PlayerPrefs.GetInt(HasBoughtAnyItemPlayerPref,0));
	}
	#endregion
}
