/*
 * Charges while its key is held and, on release, pushes every rigidbody on the FullRings layer
 * within 100 units of exitPoint with an explosion force.
 */
using UnityEngine;

public class Propeller : MonoBehaviour {

	public Transform exitPoint;
	public KeyCode key;
	private bool charging;
	private float timeCharging;

	public float normalForce = 1000.0f;
	public float maxMultiplier = 3.0f;
	private float maxChargeTime = 2.0f;

	// Use this for initialization
	static public int propellerMask = 1;
	void Start () {
		propellerMask = (1 << LayerMask.NameToLayer("FullRings"));
	}

	// Update is called once per frame
	void Update () {
		if(charging) {
			timeCharging += Time.deltaTime;
			if(timeCharging > maxChargeTime) {
				timeCharging = maxChargeTime;
			}
		}

		if(Input.GetKeyDown(key)) {
			StartCharging();
		} else if(Input.GetKeyUp(key)) {
			Fire();
		}
	
	}

	public void StartCharging() {
		charging = true;
		timeCharging = 0;
	}

	public void Fire() {
		// The multiplier grows linearly up to maxMultiplier at maxChargeTime. For example, holding
		// for 1 second gives 1 * 3 / 2 = 1.5, so the force is 1500, and an instant tap gives 0.
		float chargeMultiplier = timeCharging * maxMultiplier / maxChargeTime;
		float force = normalForce * chargeMultiplier;	

		Debug.Log("Force to Apply: " + force);


		Collider[] collidersInRange = Physics.OverlapSphere(exitPoint.position, 100.0f, propellerMask);
		
		foreach(Collider item in collidersInRange) {
			if(item.rigidbody){
				item.rigidbody.AddExplosionForce(force, exitPoint.position, 100.0f);		
			}
		}

		charging = false;
	}

}
