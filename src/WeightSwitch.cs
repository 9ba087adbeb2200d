/*
 * Makes a platform that sinks in proportion to the mass reported each physics step, turning the
 * engine wheels while it moves. When it arrives it fires the switch system's on or off action.
 */
using UnityEngine;

public class WeightSwitch : MovingObject {
	private bool activated=false;
	private SwitchSystem switchSystem;
	public float activationMass=20;
	public float distanceByMass=0.1f;
	private float totalMass=0;
	private Vector3 initialPos;
	// Use this for initialization
	void Awake () {
		initialPos=transform.position;
	}

	public override void FixedUpdate(){
		MoveByMass();
	}
	
	public bool IsActivated(){
		return activated;
	}

	public void SetSwitchSystem(SwitchSystem sSystem){
		switchSystem=sSystem;
	}

	//adds mass to total mass received per object
	public void AddMass(float mass){
		totalMass+=mass;
	}
	
	protected void MoveByMass(){
		// Once activated it holds still while the load stays at activationMass or more. Because
		// totalMass is cleared each step, mass must be re-added every step.
		if(!activated || totalMass < activationMass){
			// With distanceByMass 0.1, a mass of 20 lowers the target 2 units along the platform's
			// down axis.
			Vector3 targetPos=initialPos-transform.up*totalMass*distanceByMass;
			float dist=(transform.position-targetPos).magnitude;
			if(dist>0)
				switchSystem.MoveEngine();
			MoveTowards(targetPos);
		}
		totalMass=0;
	}
	
	protected override void HandleMovementArrive(){
		base.HandleMovementArrive();
		if(totalMass>=activationMass){
			activated=true;
			switchSystem.DoSwitchOnAction();
		}else if(activated){
			activated=false;
			switchSystem.DoSwitchOffAction();
		}
	}
}
