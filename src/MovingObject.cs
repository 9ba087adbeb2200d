/*
 * Base for objects moved by a kinematic rigidbody in FixedUpdate. Subclasses call RotateTowards
 * and MoveForward or MoveTowards on each fixed step, and Move calls HandleMovementArrive once the
 * remaining distance is shorter than one step. currentSpeed and currentRotSpeed are copied from
 * the public settings in Start, so subclasses must call base.Start.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour {

	public float speed = 1.0f;
	public float rotationSpeed = 1.0f;
	protected float currentSpeed = 1.0f;
	protected float currentRotSpeed = 1.0f;


	// Use this for initialization
	public virtual void Start () {
		if(!this.rigidbody) {
			Debug.Log("WARNING: A MovingObject without rigidbody attached was detected: " + this.gameObject);
		} else {
			if(!this.rigidbody.isKinematic) {
				Debug.Log("WARNING: The rigidbody attached to MovingObject " + this.gameObject + " is not Kinematic");
			}
			this.rigidbody.centerOfMass = Vector3.zero;
		}

		currentSpeed = this.speed;
		currentRotSpeed = this.rotationSpeed;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		//Moving gameObjects must call it's movements logic from FixedUpdate
	}

	public virtual void FixedUpdate() {

	}

	protected void RotateTowards(Vector3 position) {
		Vector3 direction = position - transform.position;
		
		if(direction.magnitude < 0.1f || Quaternion.Angle(this.transform.rotation, Quaternion.LookRotation(direction)) < 2.0f) {
			return;
		}
		
		// Turning stops within 0.1 units of the target or within 2 degrees of facing it. The slerp
		// fraction is capped at 1; for example, with rotationSpeed 1 and a 0.02 s step, each call
		// covers 2% of the remaining angle.
		float rotationStep = currentRotSpeed * Time.fixedDeltaTime;
		if(rotationStep > 1.0f) {
			rotationStep = 1.0f;
		}
		
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(direction), rotationStep);
	}

	protected void MoveForward(Vector3 targetPosition) {
		// Direction is the forward vector flattened onto the XY plane
		Vector3 direction = new Vector3(this.transform.forward.x, this.transform.forward.y, 0.0f);
		
		Move(targetPosition, direction);
	}

	protected void MoveTowards(Vector3 targetPosition) {
		Vector3 direction = targetPosition - this.transform.position;
		Vector3 dirNorm = direction.normalized;
		Move(targetPosition, dirNorm);
	}
	
	protected void Move(Vector3 targetPosition, Vector3 baseVelVector) {
		bool arriveToDest = false;
		
		Vector3 distanceVector = targetPosition - this.transform.position;
		
		float distanceXY = distanceVector.magnitude;
		
		float movement = currentSpeed * Time.fixedDeltaTime;
		
		// With speed 1 and a 0.02 s step, a unit direction moves 0.02 units per call. Once the
		// object is closer than that, it moves only the remaining distance and counts as arrived.
		if(distanceXY < movement) {
			movement = distanceXY;
			arriveToDest = true;
		}

		Vector3 movementVector = baseVelVector * movement;
		rigidbody.MovePosition(rigidbody.position + movementVector);	
		
		if(arriveToDest) {
			HandleMovementArrive();
		}
	}

	protected virtual void HandleMovementArrive() {

	}



}
