/*
 * Base for objects that react to touches. A simple touch goes straight to HandleSimpleTouch. A
 * complete touch starts with StartCompleteTouchWait, which records the finger, and then goes to
 * HandleCompleteTouch from that same finger. HandleCompleteTouch sends it on to HandleSwipe or,
 * when all points are close, to HandleStaticTouch, and then clears the wait so fingerId returns to
 * -1.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {
	

	protected bool waitingCompleteTouch = false;
	protected int fingerId = -1;

	public virtual void Awake() {
		if(this.gameObject.layer != LayerMask.NameToLayer("Touchable")) {
			Debug.Log("WARNING: A Touchable object outside the Touchable layer detected!");
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}

	public virtual int FingerId {
		get {
			return fingerId;
		}
	}

	public virtual void OnGamePause() {

	}
	
	public virtual void OnGameResume() {

	}

	public virtual void HandleSimpleTouch(ScreenInput touch, RaycastHit rayHit) {

	}

	public virtual void StartCompleteTouchWait(TouchData touch) {	
		fingerId = touch.FingerId;
		waitingCompleteTouch = true;
	}

	public virtual void CancelCompleteTouchWait() {
		fingerId = -1;
		waitingCompleteTouch = false;
	}

	public virtual bool IsWaitingCompleteTouch() {
		return waitingCompleteTouch;
	}

	public virtual void HandleCompleteTouch(TouchData touch) {
		//Make sure is a complete touch
		if(!touch.IsComplete()) {
			// The validity checks here and in the handlers only log a warning; processing
			// continues.
			Debug.Log("Warning: Handling incomplete TouchData over an object!");
		}

		if(fingerId == touch.FingerId) {
			//Determine if is a swipe or a static touch
			if(touch.IsSwipe()) {
				HandleSwipe(touch);
			} else if (touch.AllPointsClose()) {
				HandleStaticTouch(touch);
			}

			CancelCompleteTouchWait();
		} else {
			// A touch from a different finger is ignored, and the wait for the recorded finger
			// stays open.
			Debug.Log("Warning: Trying to handle different swipes over an object!");
		}
	}


	public virtual void HandleSwipe(TouchData touch) {
		if(!touch.IsComplete() || !touch.IsSwipe()) {
			Debug.Log("Warning: Handling invalid swipe over an object!");
		}
		// When this is called directly rather than from HandleCompleteTouch, this call is what
		// ends the wait.
		CancelCompleteTouchWait();
	}

	
	public virtual void HandleStaticTouch(TouchData touch) {
		if(!touch.IsComplete() || touch.IsSwipe()) {
			Debug.Log("Warning: Handling invalid static touch over an object!");
		}
		CancelCompleteTouchWait();
	}

}
