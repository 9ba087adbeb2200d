/*
 * Base for objects driven by a propeller position. DoAction and StopAction are empty hooks for
 * subclasses, and the audio helpers act only when an AudioSource exists and its play state would
 * change.
 */
using UnityEngine;

public class PropellerActivatedObject : MonoBehaviour
{
	public virtual void DoAction(ClassicPropeller.PropellerPosition pp){
	
	}

	public virtual void  StopAction(ClassicPropeller.PropellerPosition pp){

	}

	protected void PlayAudio(){
		if(audio && !audio.isPlaying){
			audio.Play();
		}
		
	}
	protected void PauseAudio(){
		if(audio && audio.isPlaying){
			audio.Pause();
		}
		
	}
	protected void StopAudio(){
		if(audio && audio.isPlaying){
			audio.Stop();
		}
		
	}
}
