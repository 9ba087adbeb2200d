/*
 * Slows the MovingObject on this object to a third of its starting speed for slowSeconds after a
 * complete touch, then restores the speed. Enabling and disabling resume and pause a running slow
 * task along with the object.
 */
using UnityEngine;
using System.Collections;

public class TouchableFishTrap : Touchable {
    public float slowSeconds = 0.25f;
    private MovingObject movingObject;
    private float initialSpeed;

    private Task slowTask;

    public override void Start() {
        base.Start();

        movingObject = GetComponent<MovingObject>();
        if (movingObject)
        {
            // The speed is read only once here, and every slow-down ends by restoring this value.
            initialSpeed = movingObject.speed;
        }
    }

    void OnEnable() {
        if (slowTask != null && slowTask.Running && slowTask.Paused)
        {
            slowTask.Unpause();
        }
    }

    void OnDisable() {
        if (slowTask != null && slowTask.Running)
        {
            slowTask.Pause();
        }
    }

    /// <summary>
    /// This empty override means simple touches neither slow the object nor reach the base handler.
    /// </summary>
    public override void HandleSimpleTouch(ScreenInput touch, RaycastHit rayHit) {
    }

    public override void HandleCompleteTouch(TouchData swipe) {
        // Only the finger the base class waits on counts; it forgets that finger when handling.
        bool waitedFinger = fingerId == swipe.FingerId;
        base.HandleCompleteTouch(swipe);
        // A swipe from any other finger still goes to the base handler but causes no slow-down.
        if (!movingObject || !waitedFinger)
        {
            return;
        }

        // A new touch restarts the timer. For example, a second touch 0.1 s into a 0.25 s slow
        // gives a fresh 0.25 s from that moment.
        if (slowTask != null && slowTask.Running)
        {
            slowTask.Stop();
        }

        slowTask = new Task(SlowTask());
    }

	IEnumerator SlowTask(){
        // The slow speed comes from the stored start speed, so repeated touches never compound it.
        // For example, a start speed of 6 slows to 2.
        movingObject.speed = initialSpeed / 3f;
        yield return new WaitForSeconds(slowSeconds);
        movingObject.speed = initialSpeed;
    }


}
