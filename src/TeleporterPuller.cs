/*
 * Pulls movable items that stay inside its trigger toward a stored point with constant force,
 * skipping items already marked as teleported.
 */
using UnityEngine;

public class TeleporterPuller : MonoBehaviour {

	private Vector3 teleporterPos;
	public float pullForce=1.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay(Collider other) {
		MovableItem movableItem=other.GetComponent<MovableItem>();
		if(movableItem && ! movableItem.Teleported){
			// Normalizing makes the force independent of distance, so pullForce alone sets its
			// strength.
			Vector3 dirTeleporter=teleporterPos-movableItem.transform.position;
			dirTeleporter.Normalize();
			movableItem.rigidbody.AddForce(dirTeleporter*pullForce,ForceMode.Force);
		}
	}
	
	public void SetPullPosition(Vector3 p){
		teleporterPos=p;
	}
}
