/*
 * Turns the wheel to follow a touch around it and moves both chains by the turned angle. The
 * direction comes from how the touch angle changed, and the total is bounded between zero and
 * maxTotalAngle.
 */
using UnityEngine;

public class WheelComplex : Wheel {
	private float prevAngle;

	public override void HandleSimpleTouch(ScreenInput touch, RaycastHit rayHit){
		base.HandleSimpleTouch(touch, rayHit);
		
		Vector3 touchPoint=new Vector3(rayHit.point.x,rayHit.point.y,0);
		Vector3 direction=touchPoint-rotatablePart.position;
		float angle=Vector3.Angle(transform.forward,direction);
		// Vector3.Angle only returns 0 to 180, so touches right of the wheel are mapped to 180 to
		// 360.
		if(touchPoint.x > transform.position.x)
			angle=360-angle;

		if(touch.phase!=TouchPhase.Began){
			Vector3 before=rotatablePart.forward;
			rotatablePart.localEulerAngles=new Vector3(0,-angle,0);
			float diff=Vector3.Angle(before,rotatablePart.forward);
			if(diff!=0 && wheelChain && weightChain ){
				// Going from above 300 to below 90 counts as an increase, which handles the wrap
				// past 360.
				if((prevAngle<angle && !(prevAngle<90 && angle >300)) || (prevAngle>300 && angle<90)){
					if(totalAngle<0){
						wheelChain.MoveBack(diff);
						weightChain.MoveBack(diff);
						totalAngle+=diff;
					}
				}else if(prevAngle > angle || (prevAngle<90 && angle >300)){
					if(totalAngle>maxTotalAngle ){
						wheelChain.Move(diff);
						weightChain.Move(diff);
						totalAngle-=diff;
					}
				}
			}
			
		}
		//The reset must to be after the wheel rotation performed
		if(weightChain) weightChain.ResetControl();
		prevAngle=angle;
	}
}
