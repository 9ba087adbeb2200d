/*
 * Runs a market entry for items that are not bought through the store: a one-time free freezer
 * trial, freezers granted for a Facebook share, and a restore-purchases button. Awake looks up the
 * entry's name and description by itemEnumType, refreshes its price label, and routes GUI3DItem
 * clicks to BuyItem once the IAP service is enabled. BuyItem does one of three things: it starts a
 * restore and blocks the market screen until onTransactionsRestored runs, it grants the trial at
 * once, or it goes through Facebook login and sharing, whose callback grants the reward. After
 * each grant, CheckIfAlreadyBought marks the entry DONE and blocks it.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

public class MarketItemUnmanaged : MarketItem
{
  /// <summary>
  /// Every itemEnumType used by an instance must be a key in both tables; otherwise the lookups in
  /// SetUpItem throw KeyNotFoundException.
  /// </summary>
  public static Dictionary<MarketItemsType, string> RingedUnmanagedItemsNames = new Dictionary<MarketItemsType, string>()
  {
    {MarketItemsType.NULL, "NULL"},
    {MarketItemsType.FREEZE_TRY , "Try 1 Freezer"},
    {MarketItemsType.FREEZE_SHARE , "Get One Freezer"},
    {MarketItemsType.RESTORE_PURCHASES , "Restore Purchases"}
  };

  public static Dictionary<MarketItemsType, string> RingedUnmanagedItemsDescriptions = new Dictionary<MarketItemsType, string>()
  {
    {MarketItemsType.NULL, "NULL"},
    {MarketItemsType.FREEZE_TRY , "Freeze time and finish level to earn 3 stars"},
    {MarketItemsType.FREEZE_SHARE , "Share on Facebook"},
    {MarketItemsType.RESTORE_PURCHASES , string.Empty}
  };

  void Awake()
  {
    SetUpItem();
  }

  /// <summary>
  /// Overrides Start with an empty body and does not call base.Start, so Awake does all of this
  /// item's setup.
  /// </summary>
  protected override void Start()
  {
  }

  void SetUpItem()
  {
    SetName(RingedUnmanagedItemsNames[itemEnumType]);
    SetDescription(RingedUnmanagedItemsDescriptions[itemEnumType]);
    CheckIfAlreadyBought();
    
    GUI3DItem gui3DItem = GetComponent<GUI3DItem>();
    if (gui3DItem != null)
    {
      // DebugMove is not defined in this class, so it must come from MarketItem.
      gui3DItem.SetInputMoveListener(DebugMove);
      gui3DItem.SetInputClickListener(ClickListener);
    }
  }

  void ClickListener(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
  {
    if (!IAPManager.IsIAPServiceEnabled())
    {
      Debug.Log("IAPService is not initialized, cannot buy item \"" + item + "\"");
      return;
    }

    GlobalSoundsController.PlayButtonSound();
    BuyItem();
  }

  public void CheckIfAlreadyBought()
  {
    // The restore entry is never marked bought or blocked, so it can be pressed again.
    if (itemEnumType == MarketItemsType.RESTORE_PURCHASES)
      return;
    
    if (IAPManager.HasBoughtItem(itemEnumType))
    {
      priceGUIText.text = "DONE";
      priceShadowGUIText.text = "DONE";
      BlockMarketItem();
      SetPriceColor(Color.red);
    }
    else
    {
      priceGUIText.text = "FREE";
      priceShadowGUIText.text = "FREE";
      UnblockMarketItem();
    }
  }

  /// <summary>
  /// Removes itself first so this handler only reacts to the restore it started.
  /// </summary>
  void onTransactionsRestored(bool success)
  {
    Debug.Log("Transactions restored.");
    IAPManager.UnRegisterTransactionRestoreFunction(onTransactionsRestored);
    
    string msg = string.Empty;
    if (success)
    {
      msg = "Transactions\nrestored!";
    }
    else
    {
      msg = "Transactions\ncould not be restored";
    }

    Debug.Log("Restore outcome: " + msg);
    marketManager.UnBlockScreen();

    // When the outcome window's listener runs, it reloads the current scene, so every entry
    // re-reads its purchase state.
    marketManager.outcomeWindow.GetComponent<PurchaseOutcomeWindow>().listener = 
      () =>
      {
        Application.LoadLevel(Application.loadedLevel);
      };
    marketManager.ShowOutputWindow(msg, string.Empty);
  }

  public void BuyItem()
  {
    if (isBlocked)
      return;
    
    // If the service is disabled, a restore press falls through to the HasItem branch, where no
    // case matches the restore type.
    if (itemEnumType == MarketItemsType.RESTORE_PURCHASES && IAPManager.IsIAPServiceEnabled())
    {
      IAPManager.RegisterTransactionRestoreFunction(onTransactionsRestored);
      IAPManager.RestoreTransactions();
      Debug.Log("Trying to restore");

      marketManager.BlockScreen();
      
      return;
    }
    
    if (!IAPManager.HasItem(itemEnumType))
    {
      GlobalSoundsController.PlayButtonSound();
      if (itemEnumType == MarketItemsType.FREEZE_TRY)
      {
        // Adds one FREEZE_TRY as the marker that HasItem checks on later presses, plus
        // RingedItemsQuantity[FREEZE_TRY] usable FREEZE_COMBO1 freezers.
        IAPManager.AddItem(MarketItemsType.FREEZE_TRY, 1);
        IAPManager.AddItem(MarketItemsType.FREEZE_COMBO1, IAPManager.RingedItemsQuantity[MarketItemsType.FREEZE_TRY]);
        CheckIfAlreadyBought();
        Debug.Log("Item \"" + RingedUnmanagedItemsNames[itemEnumType] + "\" purchased.");
      }
      else if (itemEnumType == MarketItemsType.FREEZE_SHARE)
      {
        // When the user is not logged in, the share runs from LoginFBCallback once login succeeds.
        if (!FB.IsLoggedIn)
          Singleton<FacebookManager>.Instance.Login(LoginFBCallback);
        else
          ShareFacebook();
      }
    }
    else
      Debug.Log("Item \"" + RingedUnmanagedItemsNames[itemEnumType] + "\" has already been purchased.");
  }

  void LoginFBCallback(FBResult result)
  {
    Debug.Log("Logged in. ID: " + FB.UserId);
    
    // A login that fails or is dismissed ends here without sharing.
    if (result.Error != null)
      return;
    
    if (FB.IsLoggedIn)
    {
      Singleton<FacebookManager>.Instance.UpdateLocalUserInfo();
      ShareFacebook();
    }
  }

  void ShareFacebook()
  {
    Singleton<FacebookManager>.Instance.FBShare(ShareCallback);
  }

  void ShareCallback(FBResult result)
  {
    // Only response text exactly equal to this cancelled JSON counts as a cancel. Any other text
    // goes on to grant the reward.
    if (result.Text == "{\"cancelled\":true}")
    {
      Debug.LogWarning("FB Sharing was cancelled.");
      return;
    }
    
    Debug.Log("Response: " + result.Text);
    IAPManager.AddItem(MarketItemsType.FREEZE_SHARE, 1);
    IAPManager.AddItem(MarketItemsType.FREEZE_COMBO1, IAPManager.RingedItemsQuantity[MarketItemsType.FREEZE_SHARE]);
    CheckIfAlreadyBought();
    
    Debug.Log("Shared");
  }
}
