/*
 * A mill-linked ActionObject whose Set methods force the inherited speed and rotation speed
 * positive for right or negative for left. Each Activate call then moves or turns it one increment
 * in that direction.
 */
using UnityEngine;

public class MillActionObject : ActionObject
{
	public void SetForRightAction()
	{
		if (speed < 0) {
			speed *= -1;
		}
		if (rotationSpeed < 0) {
			rotationSpeed *= -1;
		}
	}
	public void SetForLeftAction()
	{
		if (speed > 0) {
			speed *= -1;
		}
		if (rotationSpeed > 0) {
			rotationSpeed *= -1;
		}
	}
	
	public override void Activate()
	{
		base.Activate();

		if(doTranslation){
			MoveTowards(transform.position + transOpenVector * speed);
		}
		if(doRotation){
			transform.Rotate(transform.TransformDirection(rotOpenVector), rotationSpeed, Space.World);
		}
	}
}
