/*
 * Keeps the freeze item counter label current. A coroutine started in Start re-reads the purchase
 * state repeatedly, and Refresh does the same once on demand. With unlimited freezers the count is
 * blanked and the x letter hidden; otherwise the label shows "x" plus the remaining count.
 */
using UnityEngine;
using System.Collections;

public class FreezeItemButton : Singleton<FreezeItemButton> 
{
	public GUI3DText numberOfItems;
	public GUI3DText xLetter;
	private bool hasInfiniteFreezers;
	
	protected override void Awake(){
		base.Awake();
	}
	
	private void Start () {
		StartCoroutine(RefreshNumber(1f));
	}
	
	private void Update () {
	
	}

	public void Refresh(){
		hasInfiniteFreezers = IAPManager.HasBoughtUnlimitedFreezer();
		if(hasInfiniteFreezers){
			numberOfItems.text = string.Empty;
			// xLetter is optional, so it is hidden only when assigned.
			if(xLetter != null)
				xLetter.gameObject.SetActive(false);
		} else {
			// For 5 remaining items this shows "x5".
			numberOfItems.text = "x" + IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1);
		}
	}

	/// <summary>
	/// Runs for the object's lifetime, checking once right away and again after every frequency
	/// seconds; with 1 it updates about once a second.
	/// </summary>
	IEnumerator RefreshNumber(float frequency) 
	{ 
		while (true)
		{ 
			hasInfiniteFreezers = IAPManager.HasBoughtUnlimitedFreezer();
			if(hasInfiniteFreezers){								
				if(xLetter != null)
					xLetter.gameObject.SetActive(false);
				numberOfItems.text = string.Empty;
			} else {
				numberOfItems.text = "x" + IAPManager.NumberOfRemainingItem(MarketItemsType.FREEZE_COMBO1);
			}
			
			float timer = 0;
			// Counts each frame's unscaled time, so the interval is wall time, even while the
			// game is paused.
			while(timer < frequency){
				yield return 0;
				timer += Time.unscaledDeltaTime;
			}
		}
	}		
}
