/*
 * Blinks meshParent on and off through a Task that runs BlinkTask, then deactivates its own
 * GameObject. Enabling and disabling the component resume and pause that task.
 */
using UnityEngine;
using System.Collections;

public class RingArrow : MonoBehaviour {

	public GameObject meshParent;
	
	private Task blinkTask;
	public float blinkTime = 0.5f;
	public int totalBlinks = 5;


	// Use this for initialization
	void Start () {
		if(meshParent) {
			blinkTask = new Task( BlinkTask(), true );
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		if(blinkTask != null && blinkTask.Running && blinkTask.Paused) {
			blinkTask.Unpause();
		}
	}

	void OnDisable() {
		if(blinkTask != null && blinkTask.Running) {
			blinkTask.Pause();
		}
	}

	public void PauseBlink() {
		if(blinkTask != null && blinkTask.Running) {
			blinkTask.Pause();
		}
	}

	public void ResumeBlink() {
		if(blinkTask != null && blinkTask.Paused) {
			blinkTask.Unpause();
		}
	}

	private IEnumerator BlinkTask() {
		int blinkNumber = 0;
		bool visible = true;
		// Only hiding counts as a blink, and every toggle waits blinkTime. With 5 blinks and 0.5
		// s, that makes 9 waits, 4.5 s in all, and the mesh ends up hidden.
		while(blinkNumber < totalBlinks) {
			
			if(!visible) {
				meshParent.SetActive(true);
			} else {
				meshParent.SetActive(false);
				blinkNumber ++;
			}
			visible = !visible;
			
			yield return new WaitForSeconds(blinkTime);
		}
		
		this.gameObject.SetActive(false);
	}

}
