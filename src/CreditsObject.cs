using UnityEngine;
using Facebook;
using Facebook.MiniJSON;


public class CreditsObject : MonoBehaviour {
	public GameObject endPosition;
	public GameObject startPosition;

	public GUI3DItem rateButton;
	public GameObject rateWindow;

	private Vector3 initialPosition;
	private ScreenInput prevTouch;
	private ScreenInput currTouch;
	private bool isScrolling;
	public float speed = 1.0f;
// A function used to initialize all needed references
	void Start () {
		rateButton.SetInputClickListener(Rate);
	}

	void Rate(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		PlayerPrefs.SetInt("_RateMyApp_forceShow", 1);
		PlayerPrefs.SetInt("_RateMyApp_sudoforceShow", 1);
		rateWindow.SetActive(true);
	}
	// A function used to update on every frame
	void Update () {
		if(endPosition) {
			// Once endPosition reaches half the screen height the list stops, both auto-scroll and
			// dragging.
			if(endPosition.transform.position.y >= Screen.height / 2.0f) {
				return;
			}
		}
		// Dragging takes over while the button or touch is held; otherwise the list drifts up by
		// speed per second.
		if ( (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) ) {
			ScrollList();
		} else {
			float newYPosition = transform.position.y + speed * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, newYPosition, transform.position.z); 
			// Pulls the list back by the overshoot so endPosition rests on the midline: with
			// Screen.height 800 and endPosition at 405, it moves down by 5.
			if(endPosition) {
				if(endPosition.transform.position.y >= Screen.height / 2) {
					float difference = endPosition.transform.position.y - Screen.height / 2;
					transform.position = new Vector3(transform.position.x, newYPosition - difference, transform.position.z); 
				}
			}
		}
	}
	/// <summary>
/// A function that is used to show all GameObject and its children.
/// </summary>
	public void Show() {
		gameObject.SetActive(true);
	}
	/// <summary>
/// A function that is used to hide all GameObject and its children.
/// </summary>
	public void Hide() {
		gameObject.SetActive(false);
	}

	
	/// <summary>
/// A function that is used to deal with touch input that is used to scroll the Credits items.
/// </summary>
	private void ScrollList() {
		currTouch = null;
		Vector3 originalPosition = transform.position;
		//First find which touch is the one that interests us
		if(Input.touches.Length > 0) {
			currTouch = new ScreenInput(Input.touches[0]);
		} else if(Input.GetMouseButtonDown(0)) {
			currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Began);
		} else if(Input.GetMouseButton(0)) {
			currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Moved);
		} else if(Input.GetMouseButtonUp(0)) {
			currTouch = new ScreenInput(Input.mousePosition, TouchPhase.Ended);
		}
			
		if(currTouch == null) {
			return;
		}

		// A delta needs two samples, so the first one is only stored.
		if(prevTouch == null) {
			prevTouch = currTouch;
			return;
		}
			
		//Compute the list scrolling
		isScrolling = ( (prevTouch.phase == TouchPhase.Moved) && (currTouch.phase == TouchPhase.Moved) );
		if(isScrolling) {
			float deltaY = currTouch.position.y - prevTouch.position.y;
			if(deltaY != 0.0f) {
				transform.position += new Vector3(0.0f, deltaY, 0.0f);
			}
		}

		// Undoes this frame's drag if startPosition has fallen below 0.25, so the list cannot be
		// pulled down past its start.
		if(startPosition) {
			if(startPosition.transform.position.y < 0.25f) {
				transform.position = originalPosition;
			}
		}

		prevTouch = currTouch;
	}
}
