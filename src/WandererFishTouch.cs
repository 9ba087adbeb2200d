/*
 * Passes each new touch on this object, in the Began phase, to the WandererFish on the same object
 * as one FreeRing call, which counts toward releasing its trapped ring.
 */
using UnityEngine;

public class WandererFishTouch : Touchable {
    private WandererFish fishController;

    public override void Start() {
        base.Start();
        fishController = GetComponent<WandererFish>();
    }

    public override void HandleSimpleTouch(ScreenInput touch, RaycastHit rayHit) {
        if(touch.phase == TouchPhase.Began)
        {
            fishController.FreeRing();
        }
    }
}
