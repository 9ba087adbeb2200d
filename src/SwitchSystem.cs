/*
 * Links a weight switch to engine wheels and switchable objects. The switch calls back to spin the
 * wheels while it moves, and to send on or off calls to every listed object.
 */
using UnityEngine;

public class SwitchSystem : MonoBehaviour {
	public WeightSwitch weightSwitch;
	public GameObject[] engineWheels;
	public SwitchActionObject[] activableObjects;
	
	public virtual void Start(){
		// Registers itself with the switch so the switch can make those callbacks; weightSwitch
		// must be assigned.
		weightSwitch.SetSwitchSystem(this);
	}
	
	public virtual void Update(){
	
	}
	
	public virtual void MoveEngine(){
		for(int i=0;i<engineWheels.Length;i++)
			engineWheels[i].transform.Rotate(Vector3.up,10,Space.Self);
	}
	
	public virtual void DoSwitchOnAction(){
		// Only the on action plays this object's sound.
		this.audio.Play();
		foreach(SwitchActionObject activableObject in activableObjects)
			activableObject.Activate();
	}
	
	public virtual void DoSwitchOffAction(){
		foreach(SwitchActionObject activableObject in activableObjects)
			activableObject.Deactivate();
	}
	
}
