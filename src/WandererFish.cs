/*
 * Roams a MapGrid, moving toward a point in a target cell and picking a neighbouring cell each
 * time it arrives. A Ring entering the trigger is trapped: the fish inflates, drags the ring along
 * and moves at its escape speeds. FreeRing counts touches, and at touchesToFree it runs
 * FreeRingTask. That task deflates the fish, launches the ring from the mouth and holds the fish
 * still for 2 seconds before it wanders again.
 */
using UnityEngine;
using System.Collections;

public class WandererFish : MovingObject {
    public int touchesToFree = 5;
    public Transform mouth;
    public MapGrid navGrid;

    public float escapeSpeed = 2f;
    public float escapeRotSpeed = 2f;

    private WandererFishMC morpherController;

    /// <summary>
    /// Starts as Wander, the enum's first value.
    /// </summary>
    private WanderState state;

    private Vector3 targetPoint;
    private MapGrid.GridCell targetCell;
    private MapGrid.GridCell lastCell;

    private Ring trappedRing = null;
    private int totalTouches;

    private enum WanderState {
        Wander, Escaping, Catching, Freeing
    }

	private Task	freeRingTask;

    public override void Start() {
        base.Start();

        // The fish is placed at a random point in a random active cell, so navGrid must be
        // assigned before Start.
        targetCell = navGrid.GetRandomActiveCell();
        targetPoint = navGrid.GetRandomPointInsideCell( targetCell.row, targetCell.col );
        transform.position = targetPoint;

        morpherController = GetComponentInChildren<WandererFishMC>();
        if (morpherController)
        {
            // Starting deflated is what lets OnTriggerEnter and TrapRing accept a ring.
            morpherController.Deflate();
        }
    }

    public override void FixedUpdate() {
        base.FixedUpdate();
        switch (state)
        {
            case WanderState.Wander:
                currentSpeed = speed;
                currentRotSpeed = rotationSpeed;
                break;
            case WanderState.Escaping:
                currentSpeed = escapeSpeed;
                currentRotSpeed = escapeRotSpeed;
                break;
            default:
                // Catching and Freeing both stop the fish in place.
                currentSpeed = 0f;
                currentRotSpeed = 0f;
                break;
        }

        RotateTowards(targetPoint);
        MoveForward(targetPoint);

        if (trappedRing)
        {
            // The trapped ring is dragged to the fish's position every physics step while its own
            // behaviour is disabled.
            trappedRing.transform.position = transform.position;
        }
    }

    void OnTriggerEnter(Collider other) {
        // morpherController is used without a null check, so a WandererFishMC child is required.
        // Being inflated means a ring is already held.
        if (morpherController.IsInflated() || state == WanderState.Catching ||  state == WanderState.Freeing)
        {
            return;
        }

        Ring newRing = other.GetComponent<Ring>();
        if (newRing)
        {
            TrapRing(newRing);
        }
    }

    //MonoBehaviour Events
    void OnEnable() {
        if (freeRingTask != null && freeRingTask.Running && freeRingTask.Paused)
        {
            freeRingTask.Unpause();
        }
    }

    void OnDisable() {
            if (freeRingTask != null && freeRingTask.Running )
            {
                freeRingTask.Pause();
            }        
    }

    public void TrapRing(Ring ring) {
        if (morpherController.IsInflated())
            return;

        state = WanderState.Escaping;
        morpherController.Inflate();
        trappedRing = ring;
        ring.DisableBehavior();
        // The touch count starts over with each new capture.
        totalTouches = 0;
    }

    public void FreeRing() {
        // Touches while deflated, meaning no ring is held, are not counted.
        if (!morpherController.IsInflated())
        {
            return;
        }
        totalTouches++;
        // With touchesToFree 5, the fifth counted touch starts the release.
        if (totalTouches >= touchesToFree)
        {
			if( freeRingTask != null && freeRingTask.Running){
				freeRingTask.Stop();
			}
			
			freeRingTask = new Task( FreeRingTask() );
        }
    }

    protected override void HandleMovementArrive() {
        base.HandleMovementArrive();

        //Change cell to next
        ChangeCell();
    }

	IEnumerator UpdateTarget(){
        while (true)
        {

            //Check if fish is not at target
            if (!navGrid.IsPointInsideCell(transform.position, targetCell.row, targetCell.col))
            {
                //Target new point in the same cell
                targetPoint = navGrid.GetRandomPointInsideCell(targetCell.row, targetCell.col);
            }
            else
            {
                //Pick neighbor, if it arrived at cell pos
                ChangeCell();
            }

            yield return new WaitForSeconds( 1f );
        }
    }

    private void ChangeCell() {
        MapGrid.GridCell previousCell = targetCell;
        // The cell being left over is passed in as lastCell together with 0.1. Afterwards lastCell
        // becomes the cell just reached, and the new target point is the centre of the chosen
        // cell.
        targetCell = navGrid.GetProbNeighborForCell(targetCell, lastCell, 0.1f);
        lastCell = previousCell;
        targetPoint = navGrid.GetCellPos(targetCell.row, targetCell.col);
    }

	IEnumerator FreeRingTask () {
        state = WanderState.Freeing;
        morpherController.Deflate();
        // The fish faces its target, and the ring is launched along that facing, flattened to XY,
        // with an impulse of magnitude escapeSpeed.
        transform.LookAt(targetPoint);

        Vector3 ringVel = new Vector3(transform.forward.x, transform.forward.y, 0f);
        ringVel.Normalize();
        ringVel *= escapeSpeed;

        trappedRing.EnableBehavior();

        trappedRing.transform.position = mouth.position;
        // Zeroing the velocity first means only the impulse decides the ring's motion.
        trappedRing.rigidbody.velocity = Vector3.zero;
        trappedRing.rigidbody.AddForce(ringVel, ForceMode.Impulse);
        trappedRing = null;

        // During these 2 seconds in Freeing the fish stays still and OnTriggerEnter ignores rings,
        // so the released ring is not caught again at once.
        yield return new WaitForSeconds(2f);
        state = WanderState.Wander;
    }

}
