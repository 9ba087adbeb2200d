/*
 * A market panel entry for one ringed item. Init runs from Awake and sets the name, description
 * and product id prefix from the item type. SetComboPrice fills the price and quantity labels for
 * six combo slots. Each priced slot's product id is the prefix plus that slot's quantity, looked
 * up through IAPManager, and its price text is split onto two lines at the first digit. The try
 * slot instead shows FREE or SOLD from the purchase record.
 */
using UnityEngine;

public class InGameMarketEntry : MonoBehaviour {
	public string itemPrefrix = "EMPTY";
	private HelpController.TooltipType tooltipType; 

	public RingedItemsType itemType;
	public string itemName;
	public string itemDescription;
	public int combo1Size;
	public int combo2Size;
	public int combo3Size;
	public int combo4Size;
	public int comboTrySize;

	public GUI3DItem combo1Button;
	public GUI3DItem combo2Button;
	public GUI3DItem combo3Button;
	public GUI3DItem combo4Button;
	public GUI3DItem comboInfButton;
	public GUI3DItem comboTryButton;
	
	public GUI3DText combo1Price;
	public GUI3DText combo2Price;
	public GUI3DText combo3Price;
	public GUI3DText combo4Price;
	public GUI3DText comboInfPrice;
	public GUI3DText comboTryPrice;
	
	public GUI3DText combo1PriceShadow;
	public GUI3DText combo2PriceShadow;
	public GUI3DText combo3PriceShadow;
	public GUI3DText combo4PriceShadow;
	public GUI3DText comboInfPriceShadow;
	public GUI3DText comboTryPriceShadow;
	
	public GUI3DText combo1Quantity;
	public GUI3DText combo2Quantity;
	public GUI3DText combo3Quantity;
	public GUI3DText combo4Quantity;
	public GUI3DText comboInfQuantity;
	public GUI3DText comboTryQuantity;
	
	public GUI3DText combo1QuantityShadow;
	public GUI3DText combo2QuantityShadow;
	public GUI3DText combo3QuantityShadow;
	public GUI3DText combo4QuantityShadow;
	public GUI3DText comboInfQuantityShadow;
	public GUI3DText comboTryQuantityShadow;

	private GUIAnimItemControl animItem;

	private void Awake(){
		Init();
	}
	
	public void Init(){
		
		// ResetTooltip relies on this component, found on this object or a child.
		animItem = GetComponentInChildren<GUIAnimItemControl>();
		
		switch(itemType){
		case RingedItemsType.FREEZE:
			itemName = "Freezer";
			// The description reflects network reachability at the moment Init runs; calling Init
			// again refreshes it.
			if(Application.internetReachability == NetworkReachability.NotReachable)
				itemDescription = "[Check internet connection]";
			else 
				itemDescription = "Freeze time and earn 3 stars";
			if(itemName == string.Empty)
				itemName = "Time freezer";
			itemPrefrix = "com.galvinia.ringed.freezerx";
			break;
		// Any other type gets "NULL" placeholders, so product ids built later start with "NULL".
		default:
			itemName = "NULL";
			itemDescription = "NULL";
			itemPrefrix = "NULL";
			break;
		}
	}
	
	public RingedItemsType Type{
		get{
			return itemType;
		}
	}
	
	/// <summary>
	/// Restarts the animation component found in Init.
	/// </summary>
	public void ResetTooltip(){
		animItem.ResetAnim();
	}

	public void SetComboPrice(){
		// Slots 0 to 3 are the numbered combos, 4 is the unlimited combo and 5 is the try combo.
		for(int i=0; i<6; i++){
			GUI3DText price = null, priceShadow = null, quantity = null, quantityShadow = null;
			string priceNumber = string.Empty;
			if(i==0){
				price = combo1Price;
				priceShadow = combo1PriceShadow;
				quantity = combo1Quantity;
				quantityShadow = combo1QuantityShadow;
				priceNumber = combo1Size.ToString();
			} else if(i==1){
				price = combo2Price;
				priceShadow = combo2PriceShadow;
				quantity = combo2Quantity;
				quantityShadow = combo2QuantityShadow;
				priceNumber = combo2Size.ToString();			
			} else if(i==2){
				price = combo3Price;
				priceShadow = combo3PriceShadow;
				quantity = combo3Quantity;
				quantityShadow = combo3QuantityShadow;			
				priceNumber = combo3Size.ToString();
			} else if(i==3){
				price = combo4Price;
				priceShadow = combo4PriceShadow;
				quantity = combo4Quantity;
				quantityShadow = combo4QuantityShadow;			
				priceNumber = combo4Size.ToString();
			} else if(i==4){
				price = comboInfPrice;
				priceShadow = comboInfPriceShadow;
				quantity = comboInfQuantity;
				quantityShadow = comboInfQuantityShadow;
				priceNumber = "inf";
			} else if(i==5) {
				price = comboTryPrice;
				priceShadow = comboTryPriceShadow;
				quantity = comboTryQuantity;
				quantityShadow = comboTryQuantityShadow;
				priceNumber = comboTrySize.ToString();
				
				string comboTryText = "NULL";
				// The try slot is never priced through a product id; the continue below skips the
				// shared lookup.
				if(IAPManager.HasBoughtTryFreezer()){
					comboTryText = "SOLD";
					if(price != null)
						price.GetComponent<TextMesh>().color = Color.red;
				} else {
					comboTryText = "FREE";
				}
				if(price != null){ 
					price.text = comboTryText;
				}
				if(priceShadow != null){
					priceShadow.text = comboTryText;
				}		
				continue;
			}

			
			// A combo size of 10 appends "10" to the prefix, and the unlimited slot appends "inf".
			string itemName = itemPrefrix + priceNumber;
			Debug.Log("Prefix: \"" + itemPrefrix + "\". Name: \"" + itemName + "\"");
			string itemPrice = IAPManager.GetPurchasableItemPrice(itemName);
			
			
			// A null result (unknown product, logged as a warning) and an empty result both
			// display as "N/A".
			if(itemPrice == null){
				Debug.LogWarning("There's no item named: \"" + itemName + "\"");
				itemPrice = "N/A";
			} else if(itemPrice == string.Empty){
				itemPrice = "N/A";
			}
			// A price that starts with a digit gets a currency prefix, so "0.99" becomes
			// "USD0.99".
			if(itemPrice.Length == 0 || char.IsDigit(itemPrice[0])){
				itemPrice = "USD" + itemPrice;				
			}
			
			// Inserts a newline before the first digit, so "USD0.99" becomes "USD" over "0.99";
			// "N/A" has no digit and stays on one line. The loop stops after one insert, so
			// indices from the unchanged char copy stay valid.
			char[] chars = itemPrice.ToCharArray();		
			for(int j=0; j<chars.Length; j++){
				if(char.IsDigit(chars[j])){
					itemPrice = itemPrice.Insert(j,"\n");
					break;
				}
			}

			if(price != null){
				price.text = itemPrice;
			}
			if(priceShadow != null){
				priceShadow.text = itemPrice;
			}		
			
			// The unlimited slot shows an infinity sign, and the others show their combo size.
			if(priceNumber == "inf"){
				if(quantity != null)
					quantity.text = "∞";
				if(quantityShadow != null)
					quantityShadow.text = "∞";
			} else {
				if(quantity != null)
					quantity.text = priceNumber;
				if(quantityShadow != null)
					quantityShadow.text = priceNumber;
			}
		}
	}
}
