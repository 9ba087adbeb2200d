/*
 * Runs the market screen. Start registers the IAPManager purchase, cancel, fail and restore
 * callbacks, and OnDestroy removes them. Each frame, Update drags the item list vertically with
 * touch or mouse, and results appear in the outcome window. While a store operation is pending,
 * blockInput and the blockScreen overlay stop scrolling. Each callback clears them again. A
 * completed purchase waits up to two seconds for IAPManager's finished flag, then refreshes the
 * matching item and reports success or error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class MarketManager : MonoBehaviour
{
  public List<MarketItem> marketItemButtons;
  public Transform topLimit, bottomLimit;

  public GameObject outcomeWindow;

  private MarketItem[] items;
  private ScreenInput prevTouch;
  private ScreenInput currTouch;
  private bool isScrolling;

  public GameObject blockScreen;
  public bool blockInput = false;

  void OnDestroy()
  {
    IAPManager.UnRegisterPurchaseCompleteFunction(onPurchased);
    IAPManager.UnRegisterPurchaseCancelledFunction(onPurchaseCancel);
    IAPManager.UnRegisterPurchaseFailedFunction(onPurchaseFail);
    IAPManager.UnRegisterTransactionRestoreFunction(onTransactionRestored);
  }

  /// <summary>
  /// Uses string.Compare on the GameObject names, so for example "Item0" sorts before "Item1", and
  /// items[0] and items[last] are the ends checked by the scroll limits.
  /// </summary>
  protected int MarketItemCompare(MarketItem p1, MarketItem p2)
  {
    return string.Compare(p1.name, p2.name);
  }

  /// <summary>
  /// Gives each button the back-reference it uses to call BlockScreen, UnBlockScreen and
  /// ShowOutputWindow.
  /// </summary>
  void InitializeMarketItemButtons()
  {
    foreach (MarketItem item in marketItemButtons)
    {
      item.marketManager = this;
    }
  }

  public void BlockScreen()
  {
    blockInput = true;
    if (blockScreen != null)
      blockScreen.SetActive(true);
  }

  public void UnBlockScreen()
  {
    blockInput = false;
    if (blockScreen != null)
      blockScreen.SetActive(false);
  }

  void Start()
  {
    if (blockScreen != null)
      blockScreen.SetActive(false);

    outcomeWindow.SetActive(false);

    IAPManager.RegisterPurchaseCompleteFunction(onPurchased);
    IAPManager.RegisterPurchaseCancelledFunction(onPurchaseCancel);
    IAPManager.RegisterPurchaseFailedFunction(onPurchaseFail);
    IAPManager.RegisterTransactionRestoreFunction(onTransactionRestored);

    // The scroll limits use the child components gathered here, while AfterPurchase uses the
    // inspector list marketItemButtons.
    items = GetComponentsInChildren<MarketItem>();
    System.Array.Sort(items, MarketItemCompare);

    Vector3 t = transform.position;

    InitializeMarketItemButtons();
  }

  void Update()
  {
    ScrollList();
  }

  void ScrollList()
  {
    // No scrolling while a result is shown or a store operation is pending.
    if (outcomeWindow.activeSelf || blockInput)
      return;


    currTouch = null;

    // A touch takes priority. Otherwise the mouse button state is turned into a touch phase.
    if (Input.touches.Length > 0)
    {
      currTouch = new ScreenInput(Input.touches[0]);
    }
    else if (Input.GetMouseButtonDown(0))
    {
      currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Began);
    }
    else if (Input.GetMouseButton(0))
    {
      currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Moved);
    }
    else if (Input.GetMouseButtonUp(0))
    {
      currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Ended);
    }


    // Frames with no input leave prevTouch as the last sample taken.
    if (currTouch == null)
      return;

    // The first sample only seeds prevTouch.
    if (prevTouch == null)
    {
      prevTouch = currTouch;
      return;
    }

    // Moves only when two samples in a row are Moved. For example, prev y=300 and curr y=320 gives
    // deltaY=20, which is added unchanged to the list's world y.
    isScrolling = (prevTouch.phase == TouchPhase.Moved) && (currTouch.phase == TouchPhase.Moved);
    if (isScrolling)
    {
      Vector3 oldPos = transform.position;
      float deltaY = currTouch.position.y - prevTouch.position.y;
      if (deltaY != 0)
      {
        transform.position += new Vector3(0.0f, deltaY, 0.0f);
      }

      // The whole move is undone if the last item has reached topLimit or the first item has
      // reached bottomLimit.
      if (items.Length > 0 && (items[items.Length - 1].transform.position.y) >= topLimit.position.y)
      {
        transform.position = oldPos;
      }
      else if (items.Length > 0)
      {
        if ((items[0].transform.position.y) <= bottomLimit.position.y)
        {
          transform.position = oldPos;
        }
      }
    }
    
    prevTouch = currTouch;
  }

  /// <summary>
  /// Refreshes only the first isOnUnibill button whose ID equals the purchased ID.
  /// </summary>
  public void AfterPurchase(string itemID)
  {
    foreach (MarketItem item in marketItemButtons)
      if (item.isOnUnibill)
        if (itemID == item.ID)
        {
          item.CheckIfAlreadyBought();
          break;
        }
  }

  void onPurchaseCancel(PurchasableItem item)
  {
    Debug.Log("Cancelled");
    UnBlockScreen();
  }
  
  void onPurchased(PurchaseEvent e)
  {
    UnBlockScreen();

    // A null event only clears the block; no result window is shown.
    if (System.Object.ReferenceEquals(e, null))
    {
      return;
    }
    
    StartCoroutine(OnPurchased(e.PurchasedItem));
  }

  IEnumerator OnPurchased(PurchasableItem item)
  {
    float startTime = Time.unscaledTime;
    // Polls every 0.1 s until the flag is set or two seconds of unscaled time have passed.
    while (!Singleton<IAPManager>.Instance.iapPurchasedFinished && Time.unscaledTime - startTime < 2)
    {
      yield return new WaitForSeconds(0.1f);
    }

    if (Singleton<IAPManager>.Instance.iapPurchasedFinished)
    {
      AfterPurchase(item.Id);
      ShowOutputWindow("Successful purchase");
    }
    else
    {
      ShowOutputWindow("Error purchase");
    }

    // Clears the flag so the next purchase waits for its own completion.
    Singleton<IAPManager>.Instance.iapPurchasedFinished = false;
  }

  void onPurchaseFail(PurchasableItem i)
  {
    // The second line of the message depends only on whether the device has a network connection.
    if (Application.internetReachability == NetworkReachability.NotReachable)
    {
      ShowOutputWindow("Failed purchase", "Check internet connection");
    }
    else
    {
      ShowOutputWindow("Failed purchase", "You have not been charged");
    }

    UnBlockScreen();
  }

  void onTransactionRestored(bool b)
  {
    string msg = string.Empty;
    if (b)
    {
      msg = "Transactions restored!";
    }
    else
    {
      msg = "Transactions\ncould not be restored";
    }
    
    Debug.Log("Restore outcome: " + msg);
    UnBlockScreen();
    ShowOutputWindow(msg);
  }

  /// <summary>
  /// The message defaults to empty, so callers can pass only a title.
  /// </summary>
  public void ShowOutputWindow(string title, string message = "")
  {
    outcomeWindow.SetActive(true);
    outcomeWindow.GetComponent<PurchaseOutcomeWindow>().SetMessage(title, message);
  }
}
