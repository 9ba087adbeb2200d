using UnityEngine;

/// <summary>
/// Moves along an ellipse around Center, using radii Xradius and Yradius.
/// </summary>
public class CirclePatrolFish : MovingObject 
{
	private Vector3 Position;
	public Transform Center;
	public float t;
	public bool faceMovement = true;

	// this is the movement code, used to draw a circle
	// define a range and use sine/cosine to find the X/Y positions used by the GameObject
	public float Xradius = 1f;
	public float Yradius = 1f;
	public bool Clockwise = true;

	public override void Start(){
		base.Start ();
		
		// The angle is t * currentSpeed. Center supplies the z value.
		this.Position = new Vector3((Xradius) * Mathf.Cos(t * currentSpeed), 
		                            (Yradius) * Mathf.Sin(t * currentSpeed), 0) + Center.position;
		transform.position = new Vector3(Position.x, Position.y, Position.z);
		// This sets it to your starting position when the game starts.
		// If you don't do this your object will move to the centre of your circle (the center of its movement)
	}


	public override void FixedUpdate () 
	{		
		base.FixedUpdate ();
		if (Center != null)
		{
			Position = new Vector3((Xradius) * Mathf.Cos(t * currentSpeed), 
			                       (Yradius) * Mathf.Sin(t * currentSpeed), 0) + Center.position;
			
			Vector3 target = Position;
			
			if( faceMovement ){
				RotateTowards( target );
				MoveForward( target );
			}else{
				MoveTowards( target );
			}
			
			// After the movement calls, the object is placed exactly on the computed point on the
			// ellipse.
			transform.position = new Vector3(Position.x, Position.y, Position.z);
			
			// If the game object somehow gets behind you and you need to make it rotate the other way.
			// Then set this to false in the editor
			if(Clockwise){
				// t changes by 0.1 per second of physics time. The sign is set by Clockwise.
				t += Time.fixedDeltaTime * 0.1f;
			}else{
				t -= Time.fixedDeltaTime * 0.1f;
			}
		}
	}

    protected override void HandleMovementArrive() {
        base.HandleMovementArrive();
    }

}
