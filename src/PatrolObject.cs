/*
 * Loops a MovingObject through its waypoints in order. Start snaps it to the first waypoint, faces
 * the second and targets it. FixedUpdate steers toward the current target, and each arrival
 * advances the index, wrapping to 0 after the last. With faceMovement the object turns and moves
 * along its facing; without it, the object slides straight at the target.
 */
using UnityEngine;

public class PatrolObject : MovingObject {

	public Transform[] waypoints;
	protected int targetWaypointIndex;

	public bool faceMovement = true;

	// Use this for initialization
	public override void Start () {
		base.Start();
		//Put me in first waypoint
		if(waypoints.Length > 0) {
			this.transform.position = new Vector3(waypoints[0].position.x, waypoints[0].position.y, waypoints[0].position.z);

			if(waypoints.Length > 1) {	

				//Define Rotation
				if(faceMovement) {
					this.transform.LookAt(waypoints[1].position);
				}

				//Get next target
				targetWaypointIndex = 1;
			}
		}
	
	}

	public override void FixedUpdate () {
		base.FixedUpdate();

		if(waypoints.Length > 0) {
			Vector3 targetWaypoint = waypoints[targetWaypointIndex].position;

			if(faceMovement) {
				RotateTowards(targetWaypoint);
				MoveForward(targetWaypoint);
			} else {
				MoveTowards(targetWaypoint);
			}
		}
	}
	
	protected override void HandleMovementArrive() {
		base.HandleMovementArrive ();
		
		//Get next target
		targetWaypointIndex ++;
		if(targetWaypointIndex >= waypoints.Length) {
			targetWaypointIndex = 0;
		}
	}



}
