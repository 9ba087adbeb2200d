/*
 * A chain tied to a Wheel and moved directly by Move and MoveBack. Once put under control, it
 * waits stayTime seconds and then slides back to its starting position with growing speed,
 * reporting each step to the wheel. Start stores the rest position. SetWheel must run before the
 * chain moves, because it supplies both the wheel and the step size.
 */
using UnityEngine;
using System.Collections;

public class Chain : MonoBehaviour {
	public enum MoveDirection{
		Up, Down, Left, Right
	}
	public MoveDirection moveDirection;
	public float stayTime = 5;
	
	/// <summary>
	/// Copied from the wheel in SetWheel; it is the displacement produced by a 180 degree change.
	/// </summary>
	private float maxStep;
	private Wheel mainWheel;
	private bool onControl = false;
	private bool canStartControl = false;
	private Vector3 initialPos;
	private float speed;
	private GameController gameController;
	private Task controlTimerTask;
	
	void Start () {
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		
		initialPos = transform.position;
	}

	void Update(){

	}
	
	void FixedUpdate () {
		// The return slide runs only after SetOnControl(true) and after the stayTime timer that
		// call starts has finished.
		if(!onControl){
			return;
		}
		else if(!canStartControl){
			return;
		}
		if(gameController && gameController.Paused){
			return;
		}
		
		float dist = Vector3.Distance(initialPos, transform.position);
		
		Vector3 dir = (initialPos - transform.position);
		dir.Normalize();
		
		// Speed is the displacement per physics step and grows by gravity times the squared step
		// each tick. For example, a magnitude of 10 with a 0.02 s step adds 0.004 per tick.
		speed += Global.GRAVITY_MAGNITUDE * Time.fixedDeltaTime * Time.fixedDeltaTime;
		// Clamping to the remaining distance makes the last step land exactly on the start. After
		// that, dist is zero, and the 0.01 threshold stops any further movement.
		if(speed >= dist){
			speed = dist;
			StopAudio();
		}
		if(speed > 0.01f){
			transform.position += dir * speed;
			mainWheel.UpdateSystemFromChain(speed);
		}
	}
	
	public void SetWheel(Wheel w){
		mainWheel = w;
		maxStep = w.maxStep;
	}
	
	public void SetOnControl(bool control){
		// Turning control on restarts the wait timer and resets speed. Turning it off makes
		// FixedUpdate return early, so the chain stops sliding.
		onControl = control;
		if(onControl){
			ResetControl();
		}
	}
	
	public void ResetControl(){
		speed = 0;
		canStartControl = false;
		StopAudio();
		// A timer that is still running is stopped, so only the newest one enables control.
		if(controlTimerTask != null && controlTimerTask.Running){
			controlTimerTask.Stop();
		}
		controlTimerTask = new Task(ControlStartTimer(), true);
	}
	
	public void Move(float diffAngle){
		switch(moveDirection){
		case MoveDirection.Up:
			GoUp(diffAngle);
			break;
		case MoveDirection.Down:
			GoDown(diffAngle);
			break;
		case MoveDirection.Left:
			GoLeft(diffAngle);
			break;
		case MoveDirection.Right:
			GoRight(diffAngle);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Each direction maps to its opposite, so Move followed by MoveBack with the same angle
	/// returns the chain to where it was.
	/// </summary>
	public void MoveBack(float diffAngle){
		switch(moveDirection){
		case MoveDirection.Up:
			GoDown(diffAngle);
			break;
		case MoveDirection.Down:
			GoUp(diffAngle);
			break;
		case MoveDirection.Left:
			GoRight(diffAngle);
			break;
		case MoveDirection.Right:
			GoLeft(diffAngle);
			break;
		default:
			break;
		}
	}

	public void GoUp(float diffAngle){
		Vector3 newPos = transform.position;
		// The step is proportional to the angle: with maxStep 2, a 90 degree change moves the
		// chain 1 unit.
		float wheelChange = ((diffAngle * maxStep)/180.0f);
		newPos.y += wheelChange;
		transform.position = newPos;
	}
	public void GoDown(float diffAngle){
		Vector3 newPos = transform.position;
		float wheelChange = ((diffAngle * maxStep)/180.0f);
		newPos.y -= wheelChange;
		transform.position = newPos;
	}
	public void GoLeft(float diffAngle){
		Vector3 newPos = transform.position;
		float wheelChange = ((diffAngle * maxStep)/180.0f);
		newPos.x += wheelChange;
		transform.position = newPos;
	}
	public void GoRight(float diffAngle){
		Vector3 newPos = transform.position;
		float wheelChange = ((diffAngle * maxStep)/180.0f);
		newPos.x -= wheelChange;
		transform.position = newPos;
	}
	
	IEnumerator ControlStartTimer(){
		yield return new WaitForSeconds(stayTime);
		canStartControl = true;
		PlayAudio();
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
}
