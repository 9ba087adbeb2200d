/*
 * A popup holding accept and cancel buttons, a remaining-count label and an item picture, which
 * hides itself at Start.
 */
using UnityEngine;

public class ConfirmationWindow : MonoBehaviour {
	public GUI3DItem acceptButton;
	public GUI3DItem cancelButton;
	public GUI3DText itemsLeftText;
	public Renderer itemRenderer;

	public Texture2D freezeItemTexture;
	
	private void Start () {
		gameObject.SetActive(false);
	}

	private void Update(){
	}

	public void SetRemainingItems(int number){
		// For 3 the label reads "(3 remaining)".
		itemsLeftText.text = "(" + number + " remaining)";
	}
	
	public void SetRemainingItems(string number){
		itemsLeftText.text = "(" + number + " remaining)";
	}

	/// <summary>
	/// Only FREEZE swaps the texture; any other type leaves the current image in place.
	/// </summary>
	public void SetItemImage(RingedItemsType item){
		switch(item){
			case RingedItemsType.FREEZE:
				itemRenderer.material.mainTexture = freezeItemTexture;
			break;
		}
	}

}
