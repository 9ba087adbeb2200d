using UnityEngine;

/// <summary>
/// Game controller for levels wider than the screen. FocusNext (the focus button) moves the view
/// from ring to ring, in the order GameController numbered them, and back to the first.
/// </summary>
public class ScrollableGameController : GameController
{
	/// <summary>
	/// Cameras moved by the focus, all by the same shift; when empty, only the main camera moves.
	/// </summary>
	public Camera[] focusCameras;

	protected int focusedRing = -1;

	public void FocusNext()
	{
		if(rings == null || rings.Length == 0)
		{
			return;
		}

		focusedRing = (focusedRing + 1) % rings.Length;
		Ring ring = rings[focusedRing];

		Camera[] cams = focusCameras;
		if(cams == null || cams.Length == 0)
		{
			cams = new Camera[] { Camera.main };
		}

		if(!ring || !cams[0])
		{
			return;
		}

		// Only x moves, as with CameraScrollControl: the first camera is centred on the ring and
		// the others keep their offsets from it.
		float shift = ring.transform.position.x - cams[0].transform.position.x;
		for(int i = 0; i < cams.Length; i++)
		{
			if(cams[i])
			{
				cams[i].transform.position += new Vector3(shift, 0f, 0f);
			}
		}
	}
}
