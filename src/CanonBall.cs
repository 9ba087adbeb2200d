/*
 * Tracks whether a cannon ball is fired. While fired it leaves a smoke trail, cannot be moved and
 * ignores the speed limit. Any collision with an object lacking BreakableObject returns it to the
 * unfired state.
 */
using UnityEngine;

public class CanonBall : MovableItem
{
	private bool fired;
	
	#region Emitters
	private ComplexParticleEmitter trailEmitter;
	private float emitterTimeCount, emitterTimeCycle;
	#endregion
	
	public override void Awake ()
	{
		base.Awake ();
		this.type = ItemType.CanonBall;
	}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		if (ParticleController.currentParticleController != null)
		{
			SetEmitter (ParticleController.currentParticleController.GetComplexEmitterInstance (ParticleController.ComplexEmitterType.SmokeTrail));
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
		
		if (trailEmitter && this.fired)
		{
			trailEmitter.EmitOnUpdateAt (this.transform.position, this.transform.rotation);
		}
	}
	
	void OnCollisionEnter (Collision other)
	{
		BreakableObject breakable = other.gameObject.GetComponent<BreakableObject> ();
		// Hitting a breakable object keeps the ball fired, with its speed still unlimited.
		if (!breakable)
		{
			SetAsUnfired ();
		}
	}
	
	public void SetEmitter (ComplexParticleEmitter pe)
	{
		trailEmitter = pe;
	}
	
	public bool Fired {
		get {
			return this.fired;
		}
	}
	
	public void SetAsFired ()
	{
		this.fired = true;
		// With CanMove false, watercourse nodes neither collect nor push the ball while it is
		// fired.
		this.canMove = false;
		this.ignoreLimitSpeed = true;
	}
	
	public void SetAsUnfired ()
	{
		this.fired = false;
		this.canMove = true;
		this.ignoreLimitSpeed = false;
	}
}
