/*
 * A propeller-driven mill whose progress value moves between 0 and 1 by stepValue per DoAction
 * call. Each step turns its rotatable part and activates every linked MillActionObject in the
 * matching direction. Audio plays while a call moves it, and pauses when it sits at a limit or the
 * propeller stops.
 */
using UnityEngine;

public class Mill : PropellerActivatedObject
{
	public Transform rotatablePart;
	public MillActionObject[] activableObjects;
	public float stepValue = 0.001f;
	public float initialPercentValue = 0.5f;
	
	
	public override void DoAction (ClassicPropeller.PropellerPosition pp)
	{
		base.DoAction (pp);
		bool anyMovementDone = false;
		switch (pp) {
		case ClassicPropeller.PropellerPosition.Any:
			break;
		case ClassicPropeller.PropellerPosition.Right:
			if (initialPercentValue < 1) {
				foreach(MillActionObject millObject in activableObjects){
					millObject.SetForRightAction();
					millObject.Activate();
				}
				initialPercentValue += stepValue;
				// The visual turn is stepValue times 1000 degrees, so the default 0.001 turns one
				// degree per call.
				rotatablePart.transform.Rotate(Vector3.up, stepValue * 1000, Space.Self);
				anyMovementDone = true;
			}
			break;
		case ClassicPropeller.PropellerPosition.Left:
			if (initialPercentValue > 0) {
				foreach(MillActionObject millObject in activableObjects){
					millObject.SetForLeftAction();
					millObject.Activate();
				}
				initialPercentValue -= stepValue;
				rotatablePart.transform.Rotate(Vector3.up, -stepValue * 1000, Space.Self);
				anyMovementDone = true;
			}
			break;
		default:
			break;
		}
		
		if(anyMovementDone){
			PlayAudio();
		}
		else{
			PauseAudio();
		}
		
		// A step that overshoots is clamped back to the limit, but that step's rotation and
		// activations have already happened.
		if (initialPercentValue >= 1.0f) {
			initialPercentValue = 1.0f;
		} else if (initialPercentValue <= 0f) {
			initialPercentValue = 0.0f;
		}
	}

	public override void StopAction (ClassicPropeller.PropellerPosition pp)
	{
		base.StopAction (pp);
		PauseAudio();
	}
}
