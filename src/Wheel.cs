using UnityEngine;

/// <summary>
/// Touch-wound wheel whose rotation drives two chains, limited to maxTurns turns.
/// </summary>
public class Wheel : Touchable {
	public Transform rotatablePart;
	public Chain wheelChain;
	public Chain weightChain;
	public float maxTurns=100.0f; //Max turns for the wheel
	public float maxStep=1.0f; //1-> maximum power, 0.01 -> minimum power
	protected float maxTotalAngle;
	protected float totalAngle;
	
	
	public override void Awake(){
		base.Awake();
		//Calc the max angle of rotation
		maxTotalAngle=-maxTurns*360;
	}

	public override void Start(){
		if(wheelChain && weightChain){
			wheelChain.SetWheel(this);
			weightChain.SetWheel(this);
			weightChain.SetOnControl(true);
		}
	}
	
	public override void Update(){
		base.Update();
	}
	
	public virtual void UpdateSystemFromChain(float step){
		//Convert step to euler angle
		float angle=step*180/maxStep;
		wheelChain.MoveBack(angle);
		rotatablePart.Rotate(Vector3.up,-angle,Space.Self);
		totalAngle+=angle;
	}
}
