using UnityEngine;
using System.Collections;

public class DispenserFish : AllyFish
{
	public float dispenseTime = 10f;
	public float bombSeconds = 10f; // Time the bomb will throw
	public Bomb dispensedItem; // Template of the items to dispense
	public bool isTouchActivated = false; //True if it has to countino creating items when touched
	
	public Transform mouth; //Mouth collider, the things that pass should be thrown in the direction pointed by this transform
	public Transform innerMouth; // Position where the item will be created, sometimes between mouth
	
	private int dispensedBombsCount = 0; // How many live bombs the fish has dispensed 
	private bool isDispensing = false;
	private DispenserFishAC animController;
	private GameController gameController;
	
	private Task dispenseTask = null;
	private Task restartTask = null;

	public override void Awake ()
	{
		// Base setup, and so touch handling, runs only for touch-activated fish.
		if (isTouchActivated) {
			base.Awake ();
		}

		animController = GetComponentInChildren<DispenserFishAC> ();
		gameController = FindObjectOfType (typeof(GameController)) as GameController;
	}
	
	public override void Start ()
	{
	}

	public override void Update ()
	{
		// Dispensing starts on the first Update rather than in Start.
		if (!isDispensing) {
			StartDispense ();
			isDispensing = true;
		}
	}
	
	#region OnEvents
	void OnEnable(){
		if(dispenseTask != null && dispenseTask.Running)
		{
			if(dispenseTask.Paused)
			{
				dispenseTask.Unpause();
			}
		}
	}
	
	void OnDisable(){
		if(dispenseTask != null && dispenseTask.Running)
		{
			dispenseTask.Pause();
		}
	}
	#endregion
	

	public void StartDispense(){
		if(dispenseTask != null && dispenseTask.Running){
			dispenseTask.Stop();
		}
		dispenseTask = new Task(DispenseTask());
	}
	
	public void RestartDispense(){
		// Each bomb that ends calls this; dispensing restarts only once no live bombs remain.
		dispensedBombsCount--;
		if(dispensedBombsCount <= 0){
			dispensedBombsCount = 0;
		}else{
			return;
		}

		
		if(dispenseTask != null && dispenseTask.Running){
			dispenseTask.Stop();
		}
		
		// The wait is what is left of the cycle after the bomb time; with 10 and 10 it is 0, and a
		// negative result becomes 1 second.
		float waitDelay = dispenseTime - bombSeconds;
		if(waitDelay < 0){
			waitDelay = 1.0f;
		}

		if(restartTask != null && restartTask.Running){
			restartTask.Stop();
		}
		restartTask = new Task(RestartDispenseTask(waitDelay));
	}
	
	public float GetDispenseMaxTime(){
		float maxTime = dispenseTime;
		if(animController){
			float animTime = animController.GetDispenseAnimationTime();
			// The shorter of the dispense time and the animation length is returned.
			if(animTime < maxTime){
				maxTime = animTime;
			}
		}
		return maxTime;
	}
	
	#region Tasks
	IEnumerator RestartDispenseTask(float waitTime){
		yield return new WaitForSeconds(waitTime);
		StartDispense();
	}
	
	IEnumerator DispenseTask(){
		while(true){
			// With no template the loop still waits each cycle but makes nothing.
			if(dispensedItem){
				// Animate drill.  If the animation is not synchonized should be rewritten.  It was coroutines didn't worked properly
				animController.DoDispenseAnim();
				
				Bomb bomb = Instantiate(dispensedItem, innerMouth.transform.position, Quaternion.identity) as Bomb; 
				if(gameController){
					gameController.AddItemToTile(bomb, currentMapTile);
				}
				// The count goes up for each bomb, so RestartDispense waits for all of them.
				dispensedBombsCount++;
				bomb.SetDispenserFish(this);
				bomb.SetInitialScale(bomb.transform.localScale); // Avoid creation bug
				bomb.seconds = bombSeconds;
				bomb.StartGrowTask();
			}
			yield return new WaitForSeconds(dispenseTime); 
		}
	}
	#endregion
}
