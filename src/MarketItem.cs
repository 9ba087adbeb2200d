/*
 * A Unity component that shows one in-app purchase item on a 3D market screen and starts its
 * purchase when it is clicked. Start looks up the item's store ID in IAPManager.MarketItemsID
 * using itemEnumType. SetUpItem then fills in the name, description and price text, using offline
 * data, placeholder text or live store data depending on the situation. FixedUpdate calls
 * CheckIfBlocked on every physics step, so the item locks or unlocks as the items it depends on
 * are bought, and BuyItem does nothing while isBlocked is set. Clicks arrive through the GUI3DItem
 * listener registered in Awake, and marketManager must be assigned before BuyItem reaches one of
 * its ShowOutputWindow or BlockScreen calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MarketItem : MonoBehaviour
{
    public MarketItemsType itemEnumType;
    /// <summary>
    /// Store ID cached by Start. It stays empty when the IAP service is disabled, and BuyItem
    /// refuses to buy with an empty ID.
    /// </summary>
    private string itemID;
	
	public GUI3DText nameGUIText;
	public GUI3DText descriptionGUIText;
	public GUI3DText priceGUIText;
	public GUI3DText priceShadowGUIText;
    public TextMesh priceTextMesh;

	public GameObject blockingShadow;
	public Texture2D blockedTexture;
	public Texture2D unblockedTexture;
	/// <summary>
	/// Every listed item must be bought, or the item is blocked.
	/// </summary>
	public List<MarketItemsType> requiresTheseItems = new List<MarketItemsType>();
	/// <summary>
	/// Any listed item that has been bought blocks this item. When both lists are empty,
	/// CheckIfBlocked never changes the blocked state.
	/// </summary>
	public List<MarketItemsType> blockedByTheseItems = new List<MarketItemsType>();
	
	[HideInInspector]
	public MarketManager marketManager;
	[SerializeField]
	private Transform sticker;
	
	/// <summary>
	/// Character index where SetName inserts a line break. A value of -1, or any index not below
	/// the text length, leaves the name on one line. For example, 4 turns "Freezer" into
	/// "Free\nzer".
	/// </summary>
	public int nameBreakingPoint = -1;
	public int descriptionBreakingPoint = -1;
	
	/// <summary>
	/// Set by BlockMarketItem and UnblockMarketItem, and checked first in BuyItem.
	/// </summary>
	protected bool isBlocked;
    /// <summary>
    /// When false, the price shows FREE, and Start does not destroy the object for an empty store
    /// ID.
    /// </summary>
    public bool isOnUnibill = true;


    /// <summary>
    /// Uses TryGetValue, so a missing mapping logs a message and returns "ERROR" instead of
    /// throwing.
    /// </summary>
    public string ID
    {
        get
        {
            string id = string.Empty;

            if (IAPManager.MarketItemsID.TryGetValue(itemEnumType, out id))
            {
                return id;
            }
            
            Debug.Log("Error with: " + itemEnumType.ToString() + ". GameObject: " + gameObject.name);
            return "ERROR";
        }
        
    }
	
    /// <summary>
    /// The shadow is hidden at first, so the item looks unblocked until the first CheckIfBlocked
    /// run.
    /// </summary>
    private void Awake()
    {
        if (blockingShadow != null)
        {
            blockingShadow.SetActive(false);
        }

        GUI3DItem guiItem = GetComponent<GUI3DItem>();

        if (guiItem != null)
        {
            guiItem.SetInputMoveListener(DebugMove);
            guiItem.SetInputClickListener(ClickListener);
        }
    }

    protected virtual void Start()
    {
        if (!IAPManager.IsIAPServiceEnabled())
        {
            itemID = string.Empty;
            Debug.Log("IAP Service is not initialized");
        }
        else
        {
            // Unlike the ID property, this indexer throws KeyNotFoundException when itemEnumType
            // has no entry.
            itemID = IAPManager.MarketItemsID[itemEnumType];

            if (itemID == string.Empty && isOnUnibill)
            {
                Debug.LogError("Unibill has no record of item \"" + itemID + "\", please check the itemEnumType field of " + gameObject.name);
                // Returns before SetUpItem, so a destroyed item never sets up its texts.
                Destroy(gameObject);
                return; 
            }
        }

        if (sticker != null)
		{
            // The sticker is shown only while nothing has been bought.
            sticker.gameObject.SetActive(!IAPManager.CheckIfAnythingWasBought());
		}
	    
		SetUpItem();	
    }

    /// <summary>
    /// Polls every physics step, so purchases made elsewhere are reflected here without an event.
    /// </summary>
    private void FixedUpdate() 
    {
        CheckIfBlocked();
    }
	
    private void ClickListener(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        // When the service is disabled, the click plays no sound and never reaches BuyItem.
        if (!IAPManager.IsIAPServiceEnabled())
        {
            Debug.Log("IAPService is not initialized, cannot buy item \"" + item + "\"");

            return;
        }

        GlobalSoundsController.PlayButtonSound();
        BuyItem();
    }
	
    protected void DebugMove(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
    	
	}
	
    public void SetName(string newName)
    {
        if (nameGUIText == null)
        {
            return;
        }

        // The bounds check stops Insert from throwing on short text.
        if (nameBreakingPoint >= 0 && nameBreakingPoint < newName.Length)
        {
            newName = newName.Insert(nameBreakingPoint, "\n");
        }

        nameGUIText.text = newName;
    }

    public void SetDescription(string newDescription)
    {
        if (descriptionGUIText == null)
        {
            return;
        }

        if (descriptionBreakingPoint >= 0 && descriptionBreakingPoint < newDescription.Length)
        {
            newDescription = newDescription.Insert(descriptionBreakingPoint, "\n");
        }

        descriptionGUIText.text = newDescription;
    }

    public void SetPrice(string newPrice)
    {
        if (priceGUIText == null || priceShadowGUIText == null)
        {
            return;
        }

        // For free items, newPrice is ignored, even when it is null.
        if (!isOnUnibill)
        {
            priceGUIText.text = "FREE";
            priceShadowGUIText.text = "FREE";
            return;
        }

        if(newPrice == null)
        {
            Debug.LogError("Problems with item " + itemID);
            // This item does not have a price
            return;
        }

        // Adds a "USD" prefix when the price is empty or starts with a digit. For example, "0.99"
        // becomes "USD0.99" and then "USD\n0.99" below. An empty price becomes just "USD" with no
        // break, because it contains no digit.
        if (newPrice.Length == 0 || Char.IsDigit(newPrice[0]))
        {
            newPrice = "USD" + newPrice;
        }

        char[] priceCharArray = newPrice.ToCharArray();
        // Only the first digit gets a newline before it. The break stops the loop right after the
        // Insert, so the indexes from the unchanged char array stay valid. For example, "$1.99"
        // becomes "$\n1.99".
        for (int i = 0; i < priceCharArray.Length; i++)
        {
            // Check if it is the first digit, then, insert a newLine before it.
            if (Char.IsDigit(priceCharArray[i]))
            {
                newPrice = newPrice.Insert(i, "\n");
                break;
            }
        }

        priceGUIText.text = newPrice;
        priceShadowGUIText.text = newPrice;
    }

    public void SetPriceColor(Color newColor)
    {
        if (priceTextMesh == null)
        {
            return;
        }
        priceTextMesh.color = newColor;
    }

    /// <summary>
    /// Overwrites the price with a red "N/A" or "SOLD". Otherwise it leaves the price and its
    /// colour as they were. SetUpItem calls it after SetPrice, so "SOLD" replaces the store price.
    /// </summary>
    public void CheckIfAlreadyBought()
    {
        if (!IAPManager.IsIAPServiceEnabled())
        {
            Debug.Log("IAP Service is not initialized, cannot buy item \"" + itemID + "\"");
            SetPrice("N/A");
            SetPriceColor(Color.red);
            return;
        }

        // Check if it is a non-consumable and if it has been purchased.
        if (IAPManager.GetPurchasableItemType(itemEnumType) == IAPPurchaseType.NonConsumable &&
            IAPManager.HasBoughtItem(itemEnumType))
        {
            SetPrice("SOLD");
            SetPriceColor(Color.red);
            
        }
    }

	private void SetUpItem()
    {
        // Offline, the name and description come straight from Unibiller by store ID, and no price
        // is set. This branch skips CheckIfBlocked, so the blocked state waits for the next
        // FixedUpdate.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PurchasableItem auxPurchasableItem = Unibiller.GetPurchasableItemById(IAPManager.MarketItemsID[itemEnumType]);
            SetName(auxPurchasableItem.name);
            SetDescription(auxPurchasableItem.description);
            CheckIfAlreadyBought();
        }
        else if (!IAPManager.IsIAPServiceEnabled())
        {
            SetName("N/A");
            SetDescription("N/A");
            CheckIfAlreadyBought();
        }
        else
        {
            SetName(IAPManager.GetPurchasableItemName(itemEnumType));
            SetDescription(IAPManager.GetPurchasableItemDescription(itemID));
            string productPrice = IAPManager.GetPurchasableItemPrice(itemEnumType);

            // A null price for a store item is skipped, so the price text keeps its previous
            // content. Free items still pass through, so they show FREE.
            if (productPrice != null || !isOnUnibill)
            {
                SetPrice(productPrice);
            }
            
            CheckIfAlreadyBought();
            CheckIfBlocked();
        }
	}
	
	protected void CheckIfBlocked() 
	{
        // The early return leaves the current blocked state and texture untouched.
        if (requiresTheseItems.Count == 0 && blockedByTheseItems.Count == 0)
		{
			return;
		}

        // Either loop may block the item. It is unblocked only when no required item is missing
        // and no blocking item has been bought.
        bool isOutputBlocked = false; 

        foreach (MarketItemsType item in requiresTheseItems)
        {
            if (!IAPManager.HasBoughtItem(item))
            {
                isOutputBlocked = true;
                BlockMarketItem();
                break;
            }
        }

        foreach (MarketItemsType item in blockedByTheseItems)
        {
            if (IAPManager.HasBoughtItem(item))
            {
                isOutputBlocked = true;
                BlockMarketItem();
                break;
            }
        }

        if (!isOutputBlocked)
        {
            UnblockMarketItem();
        }
	}

	protected void UnblockMarketItem()
	{
        if (blockingShadow != null)
		{
			blockingShadow.SetActive(false);
		}
		isBlocked = false;
		// The shadow and flag are updated even when the texture is missing. Only the texture swap
		// is skipped.
		if (unblockedTexture == null) 
		{
			Debug.Log("No unblockedtexture in gameobject \"" + gameObject.name + "\"", gameObject);
			return;
		}
		renderer.material.mainTexture = unblockedTexture;
	}
	
	protected void BlockMarketItem()
	{
        if (blockingShadow != null)
		{
            blockingShadow.SetActive(true);
		}
		isBlocked = true;
		// As with unblocking, a missing blockedTexture still leaves the item blocked and shadowed.
		if (blockedTexture == null) 
		{
			Debug.Log("No blockedtexture in gameobject \"" + gameObject.name + "\"", gameObject);
			return;
		}
		renderer.material.mainTexture = blockedTexture;
	}
	
	public void BuyItem()
    {
        // The checks run in this order: blocked, no internet, service disabled, empty ID, trial
        // freezer, then a purchase chosen by item type.
        if (isBlocked)
		{
			return;
		}	

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Unibill is not initialized, cannot buy item \"" + itemID + "\"");
            marketManager.ShowOutputWindow("Market not found", "Please check your\ninternet connection");
            return;
        }

        if (!IAPManager.IsIAPServiceEnabled())
        {
            Debug.Log("Unibill is not initialized, cannot buy item \"" + itemID + "\"");
            marketManager.ShowOutputWindow("Market not found", "Try later or\n check connectivity");
            return;
        }

        if (itemID == string.Empty)
        {
            Debug.LogError("Item \"" + gameObject.name + "\" is null.");
            return;
        }

		// FREEZE_TRY never goes to the store. If HasBoughtTryFreezer is false, it grants one
		// FREEZE_TRY plus the FREEZE_COMBO1 quantity listed for FREEZE_TRY, so the try is granted
		// once. It always returns, so InitiatePurchase is never reached for it.
		if (itemID == IAPManager.MarketItemsID[MarketItemsType.FREEZE_TRY])
		{
			if(!IAPManager.HasBoughtTryFreezer())
			{
                GlobalSoundsController.PlayButtonSound();
                IAPManager.AddItem(MarketItemsType.FREEZE_TRY, 1);
                IAPManager.AddItem(MarketItemsType.FREEZE_COMBO1, IAPManager.RingedItemsQuantity[MarketItemsType.FREEZE_TRY]);
                CheckIfAlreadyBought();
            }
			
            return;
		}

        // The screen is blocked before each InitiatePurchase call, and this class never unblocks
        // it. Purchase types other than Consumable and NonConsumable do nothing.
        if (IAPManager.GetPurchasableItemType(itemEnumType) == IAPPurchaseType.Consumable)
        {
            marketManager.BlockScreen();
            IAPManager.InitiatePurchase(itemEnumType);
        }
        else if (IAPManager.GetPurchasableItemType(itemEnumType) == IAPPurchaseType.NonConsumable)
        {
            // An already-owned non-consumable only logs a message. It starts no purchase and does
            // not block the screen.
            if (IAPManager.HasBoughtItem(itemEnumType))
            {
                Debug.Log("Item \"" + itemID + "\" has already been purchased.");
            }
            else
            {
                marketManager.BlockScreen();
                IAPManager.InitiatePurchase(itemEnumType);
            }
        }
	}

}
