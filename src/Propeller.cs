using UnityEngine;

/// <summary>
/// Hold key to charge, release to push rings outward from exitPoint.
/// </summary>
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
		// Charge scales linearly up to maxMultiplier; e.g. 1 s of 2 s max with multiplier 3 gives
		// 1.5 x normalForce.
		float normalized = timeCharging * maxMultiplier / maxChargeTime;
		float reialForce = normalForce * normalized;	

		Debug.Log("Force to Apply: " + reialForce);


		// A fixed 100-unit radius, with force falling off across it by AddExplosionForce.
		Collider[] complements = Physics.OverlapSphere(exitPoint.position, 100.0f, propellerMask);
		
		foreach(Collider item in complements) {
			if(item.rigidbody){
				item.rigidbody.AddExplosionForce(reialForce, exitPoint.position, 100.0f);		
			}
		}

		charging = false;
	}

}
