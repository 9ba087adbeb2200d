using UnityEngine;

/// <summary>
/// One touch sample as the game's input code reads it: a class copy of the engine's Touch that can
/// also be built from the mouse or a key standing in for a finger.
/// </summary>
public class ScreenInput
{
	// Every emulated touch (mouse, Left Ctrl, Right Ctrl) uses this one id, so TouchData and
	// InputController can match its Began, Moved and Ended across frames.
	public const int EMULATED_FINGER_ID = 0;

	public Vector2 position;
	public TouchPhase phase;
	public int fingerId;
	public float deltaTime;		//the frame's delta when the sample was taken

	public ScreenInput(Touch t)
	{
		position = t.position;
		phase = t.phase;
		fingerId = t.fingerId;
		deltaTime = Time.deltaTime;
	}

	public ScreenInput(Vector3 screenPos, TouchPhase phase)
	{
		position = new Vector2(screenPos.x, screenPos.y);
		this.phase = phase;
		fingerId = EMULATED_FINGER_ID;
		deltaTime = Time.deltaTime;
	}
}
