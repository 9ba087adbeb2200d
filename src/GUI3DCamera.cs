using UnityEngine;

/// <summary>
/// Marks the camera that draws the 3-D GUI; GUIInputController casts its touch rays through it.
/// </summary>
public class GUI3DCamera : MonoBehaviour
{
	public Camera GetCamera()
	{
		return GetComponent<Camera>();
	}
}
