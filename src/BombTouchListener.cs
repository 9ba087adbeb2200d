/*
 * Detonates the bomb that registered itself through SetBomb as soon as this child collider is
 * touched.
 */
using UnityEngine;

public class BombTouchListener : Touchable
{
	Bomb bomb;
	
	public void SetBomb (Bomb b)
	{
		this.bomb = b;
	}

	public override void HandleSimpleTouch (ScreenInput touch, RaycastHit rayHit)
	{
		base.HandleSimpleTouch (touch, rayHit);
		
		if (bomb)
		{
			bomb.Explode ();
		}
	}
}
