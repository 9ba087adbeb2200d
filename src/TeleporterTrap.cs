/*
 * Teleports movable items between two linked traps. An item touching one trap's trigger is moved
 * to the other side's exit point, its speed is turned along that exit, and both sides go on
 * cooldown. A child puller draws items toward the trap, and an optional emitter gets particles at
 * a rate set by its maximum emission.
 */
using UnityEngine;
using System.Collections;

public class TeleporterTrap : MonoBehaviour {
	public Transform exitPoint;
	public Transform particlesPoint;
	public TeleporterTrap otherSide;
	public float cooldownTime=2.0f;
	private Task cooldownTask;
	private bool canTeleport=true;
	private TeleporterPuller puller;
	private ParticleEmitter emitter;
	private float emitterTimeCount;
	private float emitterTimeCycle;
	
	// Use this for initialization
	void Start () {
		// Requires a TeleporterPuller on this object or a child.
		puller=(TeleporterPuller) GetComponentInChildren(typeof(TeleporterPuller));
		puller.SetPullPosition(transform.position);
		if(ParticleController.currentParticleController)
			SetEmitter(ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.Watercourse));
	}
	
	// Update is called once per frame
	void Update () {
		if(emitter){
			// Emits a batch once a cycle's worth of time has built up. With maxEmission 20 the
			// cycle is 0.05 s, and 0.12 s built up gives RoundToInt(2.4) = 2 particles.
			if(emitterTimeCount>=emitterTimeCycle){
				emitter.transform.position=particlesPoint.transform.position;
				emitter.transform.rotation=particlesPoint.transform.rotation;
				int particlesCount=Mathf.RoundToInt(emitterTimeCount/emitterTimeCycle);
				emitter.Emit(particlesCount);
				emitterTimeCount=0;
			}else{
				emitterTimeCount+=Time.deltaTime;
			}
		}
	}
	
	void OnTriggerStay(Collider other) {
		if(!canTeleport)
			return;
		
		MovableItem movableItem=other.GetComponent<MovableItem>();
		if(movableItem){
			// This side waits a tenth of cooldownTime while the arrival side waits the full time,
			// so the item cannot be sent straight back.
			StartTeleportCooldown(cooldownTime*0.1f);
			otherSide.StartTeleportCooldown(cooldownTime);
			movableItem.transform.position=otherSide.exitPoint.position;
			movableItem.SetAsTeleported(true);
			ChangeRigidBodySpeed(movableItem.GetComponent<Rigidbody>());
			audio.Play();
		}
	}
	
	void OnEnable(){
		// Resumes a cooldown that OnDisable paused, so canTeleport is not left false.
		if(cooldownTask!=null && cooldownTask.Running && cooldownTask.Paused)
			cooldownTask.Unpause();
	}
	
	void OnDisable(){
		if(cooldownTask!=null && cooldownTask.Running)
			cooldownTask.Pause();	
	}
	
	public void SetEmitter(ParticleEmitter pe){
		emitter=pe;
		// Seconds per particle at maximum emission; starting the count at a full cycle makes the
		// first Update emit at once.
		emitterTimeCycle=1.0f/(emitter.maxEmission);
		emitterTimeCount=emitterTimeCycle;
	}
	
	/// <summary>
	/// Any running cooldown is replaced, so the newest duration wins.
	/// </summary>
	public void StartTeleportCooldown(float time){
		if(cooldownTask!=null && cooldownTask.Running)
			cooldownTask.Stop();
		cooldownTask= new Task(Cooldown(time),true);
	}
	
	private IEnumerator Cooldown(float time){
		canTeleport=false;
		yield return new WaitForSeconds(time);
		canTeleport=true;
	}
	
	private void ChangeRigidBodySpeed(Rigidbody body){
		// The item leaves along the exit point's backward axis, keeping its speed but not its
		// direction.
		Vector3 exitDirection=otherSide.exitPoint.TransformDirection(-Vector3.forward);
		float speed=body.velocity.magnitude;
		body.velocity=exitDirection*speed;
	}
}
