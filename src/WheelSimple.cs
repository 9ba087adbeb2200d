/*
 * Turns the wheel a fixed step on every touch report, moving both chains until maxTotalAngle is
 * reached, and plays the sound while touched. A short timer stops the sound if no touch arrives
 * within waitInputTime, and pausing the game silences it.
 */
using UnityEngine;
using System.Collections;

public class WheelSimple : Wheel {
	public float rotSpeed=1.0f;
	private bool receivingInput;
	private float waitInputTime=0.1f;
	private Task inputWaitTask;
	private bool gamePaused=false;
	
	public override void Update(){
		base.Update();
		// A wait starts only when none is running; a touch stops the current wait, so the next
		// Update opens a fresh window.
		if(inputWaitTask==null || !inputWaitTask.Running)
			StartInputWait();
			
		// Keeps the sound stopped every frame while paused.
		if(gamePaused){
			StopAudio();
		}
	}
	
	public override void OnGamePause(){
		base.OnGamePause();
		gamePaused=true;
		StopAudio();
	}
	
	public override void OnGameResume(){
		base.OnGameResume();
		gamePaused=false;
	}
	
	public override void HandleSimpleTouch(ScreenInput touch, RaycastHit rayHit){
		base.HandleSimpleTouch(touch, rayHit);
		
		// totalAngle drops by rotSpeed per report; with maxTurns 100 and rotSpeed 1, turning stops
		// at -36000 degrees after 36000 reports.
		if(totalAngle>maxTotalAngle){
			
			float angle = rotSpeed;
			rotatablePart.Rotate(Vector3.up,angle,Space.Self);
			wheelChain.Move(angle);
			weightChain.Move(angle);
			totalAngle-=angle;
			
			switch(touch.phase){
			case TouchPhase.Began:
				PlayAudio();
				break;
			case TouchPhase.Moved:
				PlayAudio();
				break;
			case TouchPhase.Stationary:
				PlayAudio();
				break;
			case TouchPhase.Ended:
				StopAudio();
				break;
			case TouchPhase.Canceled:
				StopAudio();
				break;
			}
			
		}else{
			StopAudio();
		}
		weightChain.ResetControl();
		receivingInput=true;
		//Restart input configuration
		StopInputWait();
	}
	
	private void PlayAudio(){
		if(audio && !audio.isPlaying){
			audio.Play();
		}
	}
	
	private void StopAudio(){	
		if(audio && audio.isPlaying){
			audio.Stop();
		}
	}
	
	private void StartInputWait(){
		if(inputWaitTask!=null && inputWaitTask.Running)
			inputWaitTask.Stop();
		inputWaitTask=new Task(InputWaitTask(),true);
	}
	
	private void StopInputWait(){
		if(inputWaitTask!=null && inputWaitTask.Running)
			inputWaitTask.Stop();
	}
	
	private IEnumerator InputWaitTask(){
		receivingInput=false;
		yield return new WaitForSeconds(waitInputTime);
		// Only stops the sound if no touch arrived during the wait.
		if(!receivingInput){
			StopAudio();
		}
	}
}
