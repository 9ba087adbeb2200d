/*
 * Spins the object around its local up axis by rotateSpeed degrees every physics step.
 */
using UnityEngine;

public class PulpoRotator : MonoBehaviour {
    public float rotateSpeed  = 1f;
    

    // Use this for initialization
    void Start () {
	
	}
	
	void FixedUpdate () {
        transform.Rotate(Vector3.up, rotateSpeed);
	}
}
