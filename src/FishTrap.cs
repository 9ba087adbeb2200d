/*
 * When a Ring enters the trigger, plays a bite animation if the child controller exists, snaps the
 * ring to the trap's position and disables its behaviour so it stays caught.
 */
using UnityEngine;

public class FishTrap : MonoBehaviour {

    private FishTrapAC animController;
	
	// Use this for initialization
	void Start () {
        animController = GetComponentInChildren<FishTrapAC>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
        Ring newRing = other.GetComponent<Ring>();
        if (newRing)
        {
            if (animController)
            {
                animController.DoBiteAnim();
            }

            // The ring is moved before its behaviour is disabled, so it comes to rest at the trap
            // itself.
            newRing.transform.position = transform.position;
            newRing.DisableBehavior();
        }
	}
}
