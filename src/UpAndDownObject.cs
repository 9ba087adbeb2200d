/*
 * Moves straight between its waypoints in order without turning. Start snaps it to the first
 * waypoint and targets the second, and each arrival advances the target, wrapping to 0 after the
 * last. With a single waypoint it stays on that point.
 */
using UnityEngine;

public class UpAndDownObject : MovingObject {

	public Transform[] waypoints;
	protected int targetWaypointIndex;
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		//Put me in first waypoint
		if(waypoints.Length > 0) {
			this.transform.position = new Vector3(waypoints[0].position.x, waypoints[0].position.y, waypoints[0].position.z);
			
			if(waypoints.Length > 1) {	
				//Get next target
				targetWaypointIndex = 1;
			}
		}
		
	}
	
	public override void FixedUpdate () {
		base.FixedUpdate();
		
		if(waypoints.Length > 0) {
			Vector3 targetWaypoint = waypoints[targetWaypointIndex].position;
			
			MoveTowards(targetWaypoint);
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
