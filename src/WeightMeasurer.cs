using UnityEngine;
using System.Collections;

/// <summary>
/// Reports the mass of every movable item inside the trigger to the weight switch.
/// </summary>
public class WeightMeasurer : MonoBehaviour {
	public WeightSwitch weightSwitch;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator OnTriggerStay(Collider other) {
		MovableItem item=other.gameObject.GetComponent<MovableItem>();
		if(item && item.rigidbody){
			// Called once per item per physics step, so the total is rebuilt each step and must be
			// cleared by the switch.
			weightSwitch.AddMass(item.rigidbody.mass);
		}
		yield return new WaitForFixedUpdate();
	}
}
