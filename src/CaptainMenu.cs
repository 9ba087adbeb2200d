/*
 * Sends each click on this object's GUI3DItem to the child CaptainAC, which plays a random action;
 * both components are looked up once in Start.
 */
using UnityEngine;

public class CaptainMenu : MonoBehaviour
{
	private GUI3DItem actionButton = null;
	private CaptainAC animController = null;

	private void Start ()
	{
		actionButton = GetComponent<GUI3DItem> ();
		animController = GetComponentInChildren<CaptainAC> ();
		actionButton.SetInputClickListener (new GUI3DItem.GUI3DItemEventListener (this.DoCaptainAction));
	}

	private void Update ()
	{
	}

	private void DoCaptainAction (GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		animController.DoRandomAction ();
	}
}
