/*
 * Fires one radial impulse from its position at Start against unstacked rings on the FullRings
 * layer within radius, then removes itself after one second. In Resetter mode it first zeroes each
 * ring's velocity.
 */
using UnityEngine;

public class TouchImpulse : MonoBehaviour {

	public enum ImpulseType { Additive, Resetter };
	public ImpulseType type;
	public float force = 500.0f;
	public float radius = 50.0f;

	static public int impulseMask = 1;
	// Use this for initialization
	void Start () {
		impulseMask = (1 << LayerMask.NameToLayer("FullRings"));

		force *= Global.SCALE;
		

		Collider[] validColliders = Physics.OverlapSphere(this.transform.position, radius, impulseMask);
		
		int totalColliders = validColliders.Length;
		
		for(int i=0; i<totalColliders; i++) {
			Ring currentRing = validColliders[i].GetComponent<Ring>();
			if(currentRing && currentRing.rigidbody && !currentRing.IsStacked()) {
				if(type == ImpulseType.Resetter) {
					currentRing.rigidbody.velocity = Vector3.zero;
				}


				//Apply Physics Force
				Vector3 ringOffset = currentRing.transform.position - this.transform.position;
				float normalizedDist = ringOffset.magnitude * 1.0f / radius;
				// The force falls linearly to zero at radius. For example, with a scaled force of
				// 500, radius 50 and a ring 20 away, pushForce is 500 * (1 - 0.4) = 300.
				float pushForce = force - force * normalizedDist;



				Ray ray = new Ray(this.transform.position, ringOffset.normalized);

				RaycastHit hit;
				// The impulse is applied at the first FullRings hit along the ray, so an
				// off-centre hit also spins the ring.
				if(Physics.Raycast(ray, out hit, radius, impulseMask)) {
					//Apply Physics force to kick ring from the collider position
					currentRing.rigidbody.AddForceAtPosition( ringOffset.normalized * pushForce, hit.point, ForceMode.Impulse);
				}

				

				
			}
			
		}

		Object.Destroy(this.gameObject, 1.0f);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
