/*
 * Launches a BubbleTrap from the mouth along the horse's forward direction at bubbleSpeed every
 * dispenseTime seconds. Each shot also plays a dispense animation and an inflate cycle. Update
 * counts delayTime down and starts the Task loop once, with isDispensing guarding against a second
 * start.
 */
using UnityEngine;
using System.Collections;

public class BubbleHorse : MonoBehaviour {
    public float dispenseTime = 5f;
    public float bubbleSpeed = 10f;
    public BubbleTrap dispensedItem;
    public float delayTime;
    public Transform mouth;
    
    private bool isDispensing = false;

	Task	dispenseTask;

    private BubbleHorseAC animController;
    private BalloonFishMC morpherController;

    void Awake() {
        animController = GetComponentInChildren<BubbleHorseAC>();
        morpherController = GetComponentInChildren<BalloonFishMC>();
    }

    void Update() {
        // delayTime is decremented in place, so a value of zero or less starts dispensing on the
        // first frame.
        if (delayTime <= 0f)
        {
            if (!isDispensing)
            {
                StartDispense();
                isDispensing = true;
            }
        }
        else
        {
            delayTime -= Time.deltaTime;
        }
    }

	public void StartDispense(){
		if( dispenseTask != null && dispenseTask.Running){
			dispenseTask.Stop();
		}
		
		dispenseTask = new Task (DispenseTask() );
	}


	IEnumerator DispenseTask(){
		while (true) {
			if(dispensedItem){

				// Neither child controller is null-checked, so both must exist whenever
				// dispensedItem is set.
				animController.DoDispenseAnim();
                morpherController.DoInflateCycle();

				BubbleTrap item = Instantiate(dispensedItem
											  , mouth.transform.position, Quaternion.identity) as BubbleTrap;
				item.transform.parent = transform.parent;

				item.SetInitialDirectionAndSpeed( transform.forward, bubbleSpeed);
			}
			
			// The first shot fires as soon as the loop starts, and each wait comes after a shot.
			yield return new WaitForSeconds (dispenseTime);
		}
	}

}
