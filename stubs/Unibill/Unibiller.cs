// Stand-in for the Unibill billing plugin's Unibiller (items from Resources/unibillInventory.json; every purchase answers unpaid).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Billing with no store behind it. Initialise reads the inventory and reports ready; a purchase
/// is answered failed and a restore restores nothing.
/// Only CompletePurchaseForTest, called by a test, completes a purchase.
/// </summary>
public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
#pragma warning disable 414 // no user cancels a purchase here
	public static event Action<PurchasableItem> onPurchaseCancelled;
#pragma warning restore 414
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<bool> onTransactionsRestored;

	private static PurchasableItem[] items;
	private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static bool Initialised { get; private set; }

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return (PurchasableItem[])Items.Clone(); }
	}

	public static void Initialise()
	{
		bool loaded = Items.Length > 0;
		Initialised = loaded;
		Debug.Log("Unibill stand-in: initialised with " + Items.Length + " items");
		if (onBillerReady != null)
			onBillerReady(loaded ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		foreach (PurchasableItem item in Items)
			if (item.Id == id)
				return item;
		return null;
	}

	public static int GetPurchaseCount(string id)
	{
		int count;
		return id != null && purchaseCounts.TryGetValue(id, out count) ? count : 0;
	}

	public static void initiatePurchase(string id, string payload)
	{
		PurchasableItem item = GetPurchasableItemById(id);
		if (item == null)
		{
			Debug.LogError("Unibill stand-in: unknown item \"" + id + "\"");
			return;
		}
		Debug.Log("Unibill stand-in: purchase of " + id + " failed (nothing bought)");
		if (onPurchaseFailed != null)
			onPurchaseFailed(item);
	}

	public static void restoreTransactions()
	{
		Debug.Log("Unibill stand-in: nothing to restore");
		if (onTransactionsRestored != null)
			onTransactionsRestored(false);
	}

	/// <summary>Test-only: completes a purchase of the item, counts it and raises onPurchaseCompleteEvent.</summary>
	public static void CompletePurchaseForTest(string id)
	{
		PurchasableItem item = GetPurchasableItemById(id);
		if (item == null)
			throw new ArgumentException("Unknown item: " + id, "id");
		purchaseCounts[id] = GetPurchaseCount(id) + 1;
		Debug.Log("Unibill stand-in: purchase of " + id + " completed by a test");
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent(item));
	}

	/// <summary>Test-only: forgets handlers, completed purchases and the loaded inventory.</summary>
	public static void ResetForTest()
	{
		onBillerReady = null;
		onPurchaseCancelled = null;
		onPurchaseFailed = null;
		onPurchaseCompleteEvent = null;
		onTransactionsRestored = null;
		Initialised = false;
		items = null;
		purchaseCounts.Clear();
	}

	private static PurchasableItem[] Items
	{
		get
		{
			if (items == null)
				items = LoadInventory();
			return items;
		}
	}

	// Reads the inventory: a JSON array of {id, name, description, purchaseType, price}.
	private static PurchasableItem[] LoadInventory()
	{
		TextAsset asset = Resources.Load("unibillInventory.json") as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Unibill stand-in: Resources/unibillInventory.json not found");
			return new PurchasableItem[0];
		}
		List<PurchasableItem> list = new List<PurchasableItem>();
		using (JsonDocument doc = JsonDocument.Parse(asset.text))
		{
			foreach (JsonElement e in doc.RootElement.EnumerateArray())
			{
				list.Add(new PurchasableItem(
					e.GetProperty("id").GetString(),
					e.GetProperty("name").GetString(),
					e.GetProperty("description").GetString(),
					e.GetProperty("price").GetString(),
					(PurchaseType)Enum.Parse(typeof(PurchaseType), e.GetProperty("purchaseType").GetString())));
			}
		}
		return list.ToArray();
	}
}
