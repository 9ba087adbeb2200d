/*
 * Drags a marker along the collider's x extent and reports where it sits as a fraction measured
 * from the right edge.
 */
using UnityEngine;

public class ScrollBar : GUI3DItem 
{
	public Transform scrollMark;

	public float	originalPercent = 0.5f;
	
	public override void Awake()
	{
		base.Awake();
		
	}

	public override void Start()
	{
		base.Start();

		moveThreshold = 0f;

		// A percent of 0 puts the marker at the right edge and 1 at the left; the default 0.5
		// centres it.
		scrollMark.position = new Vector3(collider.bounds.max.x - (originalPercent)*collider.bounds.size.x, scrollMark.position.y, scrollMark.position.z);

		SetInputMoveListener(new GUI3DItem.GUI3DItemEventListener(this.UpdateScrollPosition));
	}

	public float GetScrollPercent()
	{
		float diff = Mathf.Abs(collider.bounds.max.x - scrollMark.position.x);
		float percent = diff*1.0f/collider.bounds.size.x;;
		return percent;
	}

	protected void UpdateScrollPosition(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		scrollMark.position = new Vector3(touch3D.x, scrollMark.position.y, scrollMark.position.z);
	}
}
