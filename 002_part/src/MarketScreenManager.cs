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
		// Hides the whole object, this manager included.
		this.gameObject.SetActive(false);
	}
}
