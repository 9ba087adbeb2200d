/*
 * A dismissible message window. SetMessage writes each text to both its label and its shadow copy,
 * and the OK button runs the optional listener and then hides the window.
 */
using UnityEngine;

public delegate void PurchaseOutcomeWindowListener();

public class PurchaseOutcomeWindow : MonoBehaviour {

	public GUI3DItem okButton;

	public GUI3DText titleText;
	public GUI3DText titleShadowText;
	public GUI3DText bodyText;
	public GUI3DText bodyShadowText;
	public PurchaseOutcomeWindowListener listener = null;
	
	// Use this for initialization
	void Start () 
	{
		okButton.SetInputClickListener(CloseWindow);
	}
	// Update is called once per frame
	void Update () 
	{

	}

	void CloseWindow(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		if(listener != null)
			listener.Invoke();
		// Clearing the listener means each assignment fires at most once.
		listener = null;
		
		gameObject.SetActive (false);
	}

	public void SetMessage(string title, string body = "")
	{
		titleText.text = title;
		titleShadowText.text = title;
		bodyText.text = body;
		bodyShadowText.text = body;
	}

}
