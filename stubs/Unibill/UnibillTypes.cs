// Stand-in for the Unibill billing plugin's item, event and state types (plain data holders).
public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public enum PurchaseType
{
	Consumable,
	NonConsumable,
	Subscription
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string localizedPriceString { get; private set; }
	public PurchaseType PurchaseType { get; private set; }

	public PurchasableItem(string id, string name, string description, string localizedPriceString, PurchaseType purchaseType)
	{
		Id = id;
		this.name = name;
		this.description = description;
		this.localizedPriceString = localizedPriceString;
		PurchaseType = purchaseType;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }

	public PurchaseEvent(PurchasableItem purchasedItem)
	{
		PurchasedItem = purchasedItem;
	}
}
