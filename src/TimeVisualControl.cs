/*
 * Drives the level clock widget. On its first Update it shows the widget at double size near the
 * screen centre (0.5, 0.4), waits half a second, then shrinks it back to its configured position
 * and size over another half second. It switches between a forward-counting and a
 * backward-counting display and passes time queries to whichever one is current. needToHide is
 * true only while that intro runs, so HideIfNeeded and ShowIfNeeded act only during it.
 */
using UnityEngine;
using System.Collections;

public class TimeVisualControl : MonoBehaviour {
	public GameObject forwardDisplay;
	public GameObject backwardDisplay;
	private TimeDisplay currentTimeDisplay;
	private Task bigDisplayTask;
	public GameObject normalClockObject;
	public GameObject freezedClockObject;

	private bool runDisplay = true;
	private bool needToHide = true;

	void Start () {
		if(!runDisplay)
			needToHide = false;
	}

	void Update () {
		if(runDisplay){
			StartDisplayTask();
			runDisplay = false;
		}
	}

	/// <summary>
	/// FreezeTime, GetLastDisplayedTime and IsMaxTimeReached need SetForwardDisplay or
	/// SetBackwardDisplay to have been called first. Only GetElapsedTime handles the case where no
	/// display is chosen, by returning 0.
	/// </summary>
	public void FreezeTime(bool willFreeze){
		currentTimeDisplay.timerIsFreezed = willFreeze;
		freezedClockObject.SetActive(willFreeze);
		normalClockObject.SetActive(!willFreeze);
	}

	public float GetLastDisplayedTime(){
		return currentTimeDisplay.GetLastDisplayedTime();
	}
	
	public float GetElapsedTime(){
		if (currentTimeDisplay == null)
			return 0;
		return currentTimeDisplay.GetElapsedTime();
	}
	
	public bool IsMaxTimeReached(){
		return currentTimeDisplay.IsMaxTimeReached();
	}

	public void HideIfNeeded(){
		if(!needToHide) return;
		gameObject.SetActive(false);
	}

	public void ShowIfNeeded(){
		if(!needToHide) return;
		gameObject.SetActive(true);
	}

	public void SetForwardDisplay(){
		forwardDisplay.SetActive(true);
		backwardDisplay.SetActive(false);
		currentTimeDisplay = forwardDisplay.GetComponentInChildren<TimeDisplayForward>();
	}

	public void SetBackwardDisplay(float maxTime){
		forwardDisplay.SetActive(false);
		backwardDisplay.SetActive(true);
		currentTimeDisplay = backwardDisplay.GetComponentInChildren<TimeDisplayBackward>();
		currentTimeDisplay.SetMaxTime(maxTime);
		
		if(currentTimeDisplay.timerIsFreezed){
		}
	}

	/// <summary>
	/// A previous run is stopped before a new one starts, so two intros never move the item at
	/// once.
	/// </summary>
	void StartDisplayTask () {
		if (bigDisplayTask != null && bigDisplayTask.Running){
			bigDisplayTask.Stop();
		}
		bigDisplayTask = new Task(DisplayTask(), true);
	}
	
	IEnumerator DisplayTask () {
		needToHide = true;
		GUI3DItem guiItem = GetComponent<GUI3DItem>();
		Vector2 targetRelativePos = guiItem.relativePos;
		float targetRelativeSize = guiItem.relativeSingleSize;
		Vector2 displayRelativePos = new Vector2( 0.5f, 0.4f );
		float displayRelativeSize = guiItem.relativeSingleSize * 2;
		guiItem.relativePos = displayRelativePos;
		guiItem.relativeSingleSize = displayRelativeSize;
		guiItem.SetRelativeScreenData();
		float waitTime = 0.5f;
		float animTime = 0.5f;
		float growTime = 0;
		yield return new WaitForSeconds( waitTime );
		while (growTime < animTime) {
			growTime += Time.deltaTime;
			// Clamping makes the last frame land exactly on the target. At the halfway point,
			// percent 0.5 gives a size of 1.5 times the configured one.
			if (growTime > animTime) growTime = animTime;
			float percent = growTime / animTime;
			
			Vector2 newPos = Vector2.Lerp(displayRelativePos,targetRelativePos,percent);
			float newSize = Mathf.Lerp(displayRelativeSize,targetRelativeSize,percent);
			guiItem.relativePos = newPos;
			guiItem.relativeSingleSize = newSize;
			guiItem.SetRelativeScreenData();			
			yield return null;
		}
		needToHide = false;
	}
}
