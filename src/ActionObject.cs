/*
 * Base for scripted objects switched on and off through Activate and Deactivate, which do nothing
 * here and are left to subclasses. Start records the start position and the scene's
 * GameController. Each frame it stops its audio while the game is paused and resumes it once play
 * continues.
 */
using UnityEngine;

public class ActionObject : MovingObject
{
	public bool doTranslation = true;
	public float transOpenDistance = 10;
	public Vector3 transOpenVector = Vector3.forward;
	public bool doRotation = false;
	public float rotOpenAngle = 90;
	public Vector3 rotOpenVector = Vector3.forward;
	
	protected Vector3 startingPos; 
	protected GameController gameController;
	/// <summary>
	/// Set only when Update stopped a playing sound for a pause, so unpausing restarts just a sound
	/// that was actually playing.
	/// </summary>
	protected bool wasPlayingAudio = false;
	
	public override void Start ()
	{
		base.Start();
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		startingPos = transform.position;
	}

	public override void Update()
	{
		base.Update();
		
		if(gameController && gameController.Paused){
			if(audio && audio.isPlaying){
				StopAudio();
				wasPlayingAudio = true;
			}
		}
		else if(gameController && !gameController.Paused && audio && wasPlayingAudio){
			PlayAudio();
			wasPlayingAudio = false;
		}
	}
	
	public virtual void Activate()
	{
		
	}
	public virtual void Deactivate()
	{
		
	}
	
	protected void PlayAudio(){
		if(audio && !audio.isPlaying){
			audio.Play();
		}
		
	}
	protected void StopAudio(){
		if(audio && audio.isPlaying){
			audio.Stop();
		}
		
	}
}
