/*
 * Plays an idle animation on every child Animator at Awake, and the press animation on all of them
 * when asked.
 */
using UnityEngine;

public class TutorialBubblesPress : MonoBehaviour {
	private Animator[] bubbles;
	
	private void Awake () {
		bubbles = GetComponentsInChildren<Animator>();
		foreach(Animator bubble in bubbles){
			bubble.Play("bubbleIdle");
		}
	}
	
	public void PlayAnimations(){
		foreach(Animator bubble in bubbles){
			bubble.Play("bubbleAnim");
		}
	}
}
