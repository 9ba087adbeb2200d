using UnityEngine;
using System.Collections.Generic;

public class InputController : MonoBehaviour {
	
	//--- Enumerations ----------------------------------------------------------------------------------------
	
	public enum TouchFreedom{
		Free, 			//water content is generated free on every point the touch touches and the touch source stay touchting
		FreeStream,		//water content is generated free on every point the touch touches
		Fixed,			//water content is generated just on the first point the touch touches
		Bottom			//the touch can create streams of water only on X-axis
	}
	
	//--- Variables -------------------------------------------------------------------------------------------
	
	public GUIInputController guiController;			//link to secondary GUI input controller, used when physic is almost paused
	public TouchFreedom touchFreedom;					//indicates mode of touch movement
	
	protected GameController gameController;			//link to main game controller
	protected PauseButton pauseButton;					//link to pause button object
	protected Touchable[] touchableItems;				//list with all touchable items in the current scene
	
	private float gravityThreshold = 0.1f;				//minimun value of gravity on each axis when moving the device
	protected float gravityMagnitude = 9.81f;			//gravity magnitude of the device
	
	protected List<ScreenInput> registeredTouches = new List<ScreenInput>();		  //array with all registered touches on each frame
	protected List<TouchData> touchesOnProgress = new List<TouchData>();			  //keep track of all currently active touches
	protected List<Touchable> objsWaitingFullTouch = new List<Touchable>();			  //list with residue objects that are waiting for a complete touch
	
	
	
	//--- Main Methods ----------------------------------------------------------------------------------------
	
	
	public static int touchableMask = 1;
	public static int generalInputMask = 1;
	
	void Awake(){
		// Both masks stay at 1 until this Awake runs, so any static use before then tests the
		// wrong layers.
		touchableMask = 1 << LayerMask.NameToLayer("Touchable");
		generalInputMask = (1 << LayerMask.NameToLayer("CameraRayCast")) | (1 << LayerMask.NameToLayer("Touchable"));
		
		//add to the controller all touchable objects in the scene
		pauseButton = GameObject.FindObjectOfType(typeof(PauseButton)) as PauseButton;
		touchableItems = GameObject.FindObjectsOfType(typeof(Touchable)) as Touchable[];
		
		if(guiController){
			guiController.SetAsMainInputController(false);
		}else{
			Debug.Log("Warning: No GUIInputController set as secondary for normal InputController");
		}
	}
	
	void Start () {
		gravityMagnitude = Global.GRAVITY_MAGNITUDE;
		
		gameController = gameObject.GetComponent<GameController>();
		if(!gameController) Debug.Log("Warning: GameController missing from InputController's object");
		
		//fixing timescale
		Time.timeScale = 1.0f;
		// Physics steps are tied to the time scale, so 50 fixed steps happen per scaled second. At
		// scale 1 the step is 0.02 s, and at 0.1 it is 0.002 s.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
	
	
	/// <summary>
	/// Touches are only gathered here. They pile up over every Update until the next FixedUpdate
	/// reads them and clears the list, so no phase is lost between physics steps.
	/// </summary>
	void Update () {
		//controller doesn't process input if the game has been paused
		if(gameController.Paused || gameController.GameOver) return;
			
		//verify touches in current frame
		if(Input.touches.Length > 0){
			for(int i = 0, length = Input.touches.Length; i < length; i++){
				registeredTouches.Add(new ScreenInput(Input.touches[i]));
			}
		}else{
			//touch simulation on Unity Editor
			//hold-left corner
			if(Input.GetKeyDown(KeyCode.LeftControl)){
				// Without real touches, the left Control key stands in for a finger held near the
				// bottom-left corner.
				registeredTouches.Add(new ScreenInput(new Vector3(25.0f, 25.0f, 0.0f), TouchPhase.Began));
			}else if(Input.GetKey(KeyCode.LeftControl)){
				registeredTouches.Add(new ScreenInput(new Vector3(25.0f, 25.0f, 0.0f), TouchPhase.Moved));
			}else if(Input.GetKeyUp(KeyCode.LeftControl)){
				registeredTouches.Add(new ScreenInput(new Vector3(25.0f, 25.0f, 0.0f), TouchPhase.Ended));
			}
			//hold-right corner
			if(Input.GetKeyDown(KeyCode.RightControl)){
				// The right Control key stands in for a finger held at the bottom-right edge of
				// the screen.
				registeredTouches.Add(new ScreenInput(new Vector3(Screen.width, 25.0f, 0.0f), TouchPhase.Began));
			}else if(Input.GetKey(KeyCode.RightControl)){
				registeredTouches.Add(new ScreenInput(new Vector3(Screen.width, 25.0f, 0.0f), TouchPhase.Moved));
			}else if(Input.GetKeyUp(KeyCode.RightControl)){
				registeredTouches.Add(new ScreenInput(new Vector3(Screen.width, 25.0f, 0.0f), TouchPhase.Ended));
			}
			//hold-mouse Left
			if(Input.GetMouseButtonDown(0)){
				// The left mouse button stands in for a finger at the cursor position.
				registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Began));
			}else if(Input.GetMouseButton(0)){
				registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Moved));
			}else if(Input.GetMouseButtonUp(0)){
				registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Ended));
			}
		}
		
		//opening the pause menu with Escape key
		if(Input.GetKey(KeyCode.Escape)){
			if(gameController && pauseButton){
				pauseButton.ActivatePauseMenu();
			}
		}
	}
	
	/// <summary>
	/// Touches gathered in Update are consumed here: the tilt is turned into world gravity, then
	/// each queued touch is run in order.
	/// </summary>
	void FixedUpdate () {
		
		//if game has ended
		if(gameController.GameOver){
			if(guiController){
				guiController.SetAsMainInputController(true);
			}
			return;
		}
		
		//--- cache touches ----------------------------------------
		
		//change gravity
		if(Input.acceleration.magnitude != 0){ //device acceleration check
			
			// Only x is negated before being used as world gravity. y and z are read as given.
			float x = -Input.acceleration.x;
			float y = Input.acceleration.y;
			float z = Input.acceleration.z;
			
			//locking gravity to downwards directions
			if(y > 0.0f && y < gravityThreshold) y *= -1.0f;
			
			//locking horizontal movement for pure vertical movements
			if(Mathf.Abs(x) < gravityThreshold) x = 0.0f;
			
			//checking if gravity is unlocked in all directions
			if(y == 0.0f && x == 0.0f){
				// This keeps the vector from being zero before it is normalized. The fallback
				// points straight down.
				y = -gravityThreshold;
			}
			
			//getting actual gravity magnitude for 'z'
			z = Mathf.Abs(z);
			// z is clamped to 0..1. It shrinks gravity by the factor (1 - 0.5*z).
			if(z > 1.0f) z = 1.0f;
			float minRate = 0.5f;
				
			
			//applying to world gravity
			Vector3 newGravity = new Vector3(x, y, 0.0f);
			newGravity = gravityMagnitude * newGravity.normalized;
			// Only the length changes, not the direction. With magnitude 9.81, z = 1 gives 4.905
			// and z = 0 gives the full 9.81.
			Physics.gravity = newGravity - newGravity * z * minRate;
		}
		
		
		
		
		//controller works around all the touches on this frame
		for(int count = registeredTouches.Count, k = 0; k < count; k++){
			//general touch dynamics
			ProcessSimpleTouch(registeredTouches[k]);
			
			//test touch over GUI objects
			bool touchOverGUIObj = HandleTouchOverGUI(registeredTouches[k]);
			
			//create a ray that crosses between the point of the camera and the touch on the screen
  			Ray ray = Camera.main.ScreenPointToRay(new Vector3(registeredTouches[k].position.x, registeredTouches[k].position.y, 0.0f));
			RaycastHit rayHit = new RaycastHit();
			// When the ray hits nothing, object and game handling are skipped for this touch. Its
			// TouchData is still tracked.
			if(Physics.Raycast(ray, out rayHit, 100.0f, InputController.generalInputMask)){
				bool touchOverTouchableObj = HandleTouchOverObject(registeredTouches[k], rayHit);
				HandleTouchOnGame(registeredTouches[k], rayHit, touchOverTouchableObj, touchOverGUIObj);
			}
		}
		
		
		//auxiliar operations
		CleanCompleteTouchData();
		
		registeredTouches.Clear();//clean cache list of touches
	}
	
	
	//called from the PauseButton class
	public void OnGamePause(){
		//activate gui input controller as main
		if(guiController){
			guiController.SetAsMainInputController(true);
		}
		
		//call to all touchable objects on the scene
		for(int i = 0; i < touchableItems.Length; i++){
			touchableItems[i].OnGamePause();
		}
	}
	/// <summary>
	/// Hands input back from the GUI controller and drops any touches queued while paused.
	/// </summary>
	public void OnGameResume(){
		//activate gui input controller as main
		if(guiController){
			guiController.SetAsMainInputController(false);
		}
		
		//call to all touchable objects on the scene
		for(int i = 0; i < touchableItems.Length; i++){
			touchableItems[i].OnGameResume();
		}
		
		//reset other control variables
		registeredTouches.Clear();
	}
	
	
	
	//--- Simple Touch Methods ---------------------------------------------------------------------------------
	
	
	//handle simple streams of water
	private void ProcessSimpleTouch(ScreenInput touch){
		switch(touch.phase){
		//user has begun a touch on the screen
		case TouchPhase.Began:
			AddNewTouchData(touch);
			break;
		//touch has been canceled
		case TouchPhase.Canceled:
			RemoveTouchData(touch);
			break;
		//user has stopped the touch but not move away the finger
		case TouchPhase.Stationary:
			break;
		//there has been a finger movement since the last frame
		case TouchPhase.Moved:
			UpdateTouchData(touch);
			break;
		//user has raised the finger, touch has ended
		case TouchPhase.Ended:
			CompleteTouchData(touch);
			break;
		}
	}
	
	private bool CheckTouchOverObjects(ScreenInput touch){
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0.0f));
		RaycastHit rayHit = new RaycastHit();
		if(Physics.Raycast(ray, out rayHit, 200.0f, touchableMask)){
			return HandleTouchOverObject(touch, rayHit);
		}
		return false;
	}
	
	//handle touch over touchable objects
	private bool HandleTouchOverObject(ScreenInput touch, RaycastHit rayHit){
		//checking if we have touched some movable item before, getting reference
		Touchable touchObj = rayHit.transform.GetComponentInChildren<Touchable>();
		if(touchObj){
			touchObj.HandleSimpleTouch(touch, rayHit);
			
			//if object is now waiting for a complete touch, include it in global 'listener' list
			if(!touchObj.IsWaitingCompleteTouch()){
				TouchData data = GetTouchDataWithId(touch.fingerId);
				if(data != null){
					touchObj.StartCompleteTouchWait(data);
					objsWaitingFullTouch.Add(touchObj);
				}
			}
			return true;
		}
		return false;
	}
	
	
	//handle touch over GUI objects
	private bool HandleTouchOverGUI(ScreenInput touch){
		if(guiController){
			return guiController.CheckTouchOverGUI(touch);
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Reacts to the touch phase: slow motion, screen impulses, and finishing object touches.
	/// FreeStream mode sends every phase to the watercourse check.
	/// </summary>
	private void HandleTouchOnGame(ScreenInput touch, RaycastHit rayHit, bool onTouchableObj, bool onGUIObj){
		switch(touch.phase){
		//user has begun a touch on the screen
		case TouchPhase.Began:
			//fixing timescale
			if(gameController.useSlowMotion){
				// While a touch is held in slow motion, the time scale is 0.1. Ended restores it
				// to 1.
				Time.timeScale = 0.1f;
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
			}
			break;
		//touch has been canceled
		case TouchPhase.Canceled:
			break;
		//user has stopped the touch but not move away the finger
		case TouchPhase.Stationary:
			break;
		//there has been a finger movement since the last frame
		case TouchPhase.Moved:
			break;
		//user has raised the finger, touch has ended
		case TouchPhase.Ended:
			//fixing timescale
			if(gameController.useSlowMotion){
				Time.timeScale = 1.0f;
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
			}
			
			TouchData data = GetTouchDataWithId(touch.fingerId);
			// Impulses and full-touch handling only run once the touch's TouchData reports it is
			// complete.
			if(data != null && data.IsComplete()){
				//click in any zone of the screen (except from gui buttons or touchable items)
				if(!onTouchableObj && !onGUIObj && touchFreedom == TouchFreedom.Free){
					gameController.CreateTouchImpulse(touch.position, data.GetTime());
				}
				
				// In Bottom mode the impulse comes from the touch's x position with y pinned to 0.
				if(!onTouchableObj && !onGUIObj && touchFreedom == TouchFreedom.Bottom){
					gameController.CreateTouchImpulse(new Vector2(touch.position.x, 0.0f), data.GetTime());
				}
				
				for(int count = objsWaitingFullTouch.Count, k = 0; k < count; k++){
					if(objsWaitingFullTouch[k].FingerId == data.FingerId){
						objsWaitingFullTouch[k].HandleCompleteTouch(data);
					}
				}
			}
			break;
		}
		
		// This runs for every phase, not only Ended.
		if(touchFreedom == TouchFreedom.FreeStream){
			gameController.CheckTouchForWatercourse(touch, rayHit, onGUIObj);
		}
	}
	
	//---------------------------------------------------------------------------------------------------------
	
	
	
	//creates a new entry on the array of active touches 
	private void AddNewTouchData(ScreenInput touch){
		// A second Began for a fingerId already in progress is ignored. The first record is kept.
		for(int i = 0, length = touchesOnProgress.Count; i < length; i++){
			if(touchesOnProgress[i].FingerId == touch.fingerId){
				Debug.Log("Warning: Trying to register a TouchData more than one time");
				return;
			}
		}
		touchesOnProgress.Add(new TouchData(touch));
	}
	
	private void UpdateTouchData(ScreenInput touch){
		//seek for specific TouchObject in active touches
		TouchData data = GetTouchDataWithId(touch.fingerId);
		if(data != null){
			data.UpdateTouchData(touch);
		}
	}
	
	private void RemoveTouchData(ScreenInput touch){
		RemoveTouchDataWithId(touch.fingerId);
	}
	
	private void RemoveTouchDataWithId(int fingerId){
		for(int i = 0; i < touchesOnProgress.Count; i++){
			if(touchesOnProgress[i].FingerId == fingerId){
				RemoveTouchDataAtIndex(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Removes the touch, then cancels and unlinks every object waiting on the same fingerId.
	/// </summary>
	private void RemoveTouchDataAtIndex(int index){
		int fingerId = touchesOnProgress[index].FingerId;
		
		//cancel any object listening for this touch
		touchesOnProgress.RemoveAt(index);
		
		// The list is walked backwards so RemoveAt does not skip the next entry.
		for(int i = objsWaitingFullTouch.Count - 1; i >= 0; i--){
			if(objsWaitingFullTouch[i].FingerId == fingerId){
				objsWaitingFullTouch[i].CancelCompleteTouchWait();
				objsWaitingFullTouch.RemoveAt(i);
			}
		}
	}
	
	private void CompleteTouchData(ScreenInput touch){
		//seek for specific TouchObject in active touches
		TouchData data = GetTouchDataWithId(touch.fingerId);
		if(data != null){
			data.CompleteTouchData(touch);
		}
	}
	
	private TouchData GetTouchDataWithId(int id){
		for(int count = touchesOnProgress.Count, k = 0; k < count; k++){
			if(touchesOnProgress[k].FingerId == id){
				return touchesOnProgress[k];
			}
		}
		return null;
	}
	
	
	//clean completed touch items from the global list
	private void CleanCompleteTouchData(){
		// The list is walked backwards because RemoveTouchDataAtIndex shrinks it.
		for(int i = touchesOnProgress.Count - 1; i >= 0; i--){
			if(touchesOnProgress[i].IsComplete()){
				RemoveTouchDataAtIndex(i);
			}
		}
	}
	
}
