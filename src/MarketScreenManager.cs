using UnityEngine;

public class MarketScreenManager : MonoBehaviour 
{
	public GUI3DItem exitButton;

	public MarketScreenManager()
	{
		
	}
	
	private void Awake () 
	{
		// exitButton must be set in the inspector, or this throws.
		exitButton.SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(CloseMarketWindow));
	}
	
	private void Start () 
	{
	}
	
	private void Update () 
	{
	}
	
	private void CloseMarketWindow(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		// Opened from the area selection (or an ad), the shop goes back there.
		if (ScenesController.returnToLevelSelection)
		{
			ScenesController.returnToLevelSelection = false;
			Application.LoadLevel(ScenesController.AREA_SELECT_SCREEN);
		}
		// Hides the whole object, this manager included.
		this.gameObject.SetActive(false);
	}
}
