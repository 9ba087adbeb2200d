/*
 * A touchable child that bursts its bubble on the first frame of a touch; BubbleTrap.Start links
 * the two through SetBubble.
 */
using UnityEngine;

public class BubbleTrapTouchListener : Touchable
{
	private BubbleTrap bubble;
	
	public void SetBubble(BubbleTrap b){
		bubble = b;
	}
	
	public override void HandleSimpleTouch (ScreenInput touch, RaycastHit rayHit)
	{
		if((touch.phase == TouchPhase.Began) && bubble){
			bubble.Burst();
		}
	}
}
