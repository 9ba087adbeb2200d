using UnityEngine;
using System.Collections;

/// <summary>
/// Moves a door toward its open or closed state by sliding, turning, or both, depending on
/// doTranslation and doRotation.
/// </summary>
public class SwitchActionObject : ActionObject{
	//Translation
	private Vector3 transOpenPos;
	private Vector3 transCurrentTargetPos; //Vector to which the door is moving
	private bool translateObject;
	
	//Rotation
	private Task translateDoorTask;		//independent coroutine to move door
	private float rotCurrentAngle;		//current rotation of the actual object
	private Task rotateDoorTask;
	private bool rotOpenAction=true;	//true if the door is being opened. False if closing
	
	public override void Start(){
		base.Start();
		// Open position lies transOpenDistance from startingPos along transOpenVector, whose
		// length is ignored because it is normalized.
		transOpenPos=startingPos + transOpenVector.normalized*transOpenDistance;
		transCurrentTargetPos = startingPos;
	}
	
	public override void FixedUpdate(){
		base.FixedUpdate();
		// Sliding advances one step per physics tick until HandleMovementArrive clears
		// translateObject.
		if(doTranslation && translateObject)
			MoveTowards(transCurrentTargetPos);
	}
	
	//When activate
	public override void Activate(){
		base.Activate();
		if(doTranslation){
			transCurrentTargetPos = transOpenPos;
			translateObject=true;
		}
		if(doRotation){
			// The flag must be set before the coroutine starts, since RotateDoor reads it once at
			// its beginning.
			rotOpenAction=true;
			StartRotationAction();
		}
		
		if(doTranslation || doRotation)
			PlayAudio();
	}
	
	public override void Deactivate(){
		base.Deactivate();
		if(doTranslation){
			transCurrentTargetPos = startingPos;
			translateObject=true;
		}
		if(doRotation){
			rotOpenAction=false;
			StartRotationAction();
		}
		
		if(doTranslation || doRotation)
			PlayAudio();
	}
	
	protected override void HandleMovementArrive(){
		base.HandleMovementArrive();
		translateObject=false;
		StopAudio();
	}
	
	//translation actions
	private void StartTranslationAction(){
		if(translateDoorTask!=null && translateDoorTask.Running)
			translateDoorTask.Stop();
		
		translateDoorTask=new Task(TranslateDoor(), true);
	}
	
	//rotation actions
	private void StartRotationAction(){
		// Any running rotation is stopped first so two coroutines never turn the same transform at
		// once.
		if(rotateDoorTask!=null && rotateDoorTask.Running)
			rotateDoorTask.Stop();
		
		rotateDoorTask=new Task(RotateDoor(), true);
	}
	
	private IEnumerator TranslateDoor(){
		while(true){
			MoveTowards(transCurrentTargetPos);
			yield return new WaitForFixedUpdate();
		}
	}
	
	//Rotates the door Open or close
	private IEnumerator RotateDoor(){
		// Speed is captured once, so a speed change affects only the next rotation started.
		float updatedSpeed=currentRotSpeed;
		if(rotOpenAction){
			while(CanOpenRotating()){
				// Each tick turns by updatedSpeed and adds the same amount to rotCurrentAngle, so
				// that counter tracks the turn made.
				this.transform.RotateAround(transform.TransformDirection(rotOpenVector), updatedSpeed*Mathf.Deg2Rad);
				rotCurrentAngle+=updatedSpeed;
				yield return new WaitForFixedUpdate();
			}
		}else{
			while(CanCloseRotating()){
				this.transform.RotateAround(transform.TransformDirection(rotOpenVector), -updatedSpeed*Mathf.Deg2Rad);
				rotCurrentAngle-=updatedSpeed;
				yield return new WaitForFixedUpdate();
			}
		}
		StopAudio();
		yield return (null);
	}
	
	//returns true if the door hasn't reached the opening angle
	private bool CanOpenRotating(){
		bool val=true;
		// A negative rotOpenAngle opens in the negative direction, so the comparison flips with
		// its sign.
		if(rotOpenAngle>0)
			val = (rotCurrentAngle < rotOpenAngle) ? true : false;
		else 
			val = (rotCurrentAngle > rotOpenAngle) ? true : false;
		return val;
	}
	
	//returns true if the door is not closed yet
	private bool CanCloseRotating(){
		bool val=true;
		// Closed means rotCurrentAngle has come back past zero on the side where the open angle
		// lies.
		if(rotOpenAngle>0)
			val = (rotCurrentAngle > 0) ? true : false;
		else 
			val = (rotCurrentAngle < 0) ? true : false;
		return val;
	}
}
