/*
 * A physics bubble that drifts at a fixed velocity until it meets a Ring. It then traps the ring,
 * grows to 1.2 times its normal scale and floats under an anti-gravity force while carrying it. It
 * bursts on a touch, or on any collision except an empty bubble trapping a ring or a full bubble
 * meeting an empty one. Bursting frees the ring and emits particles. One grow coroutine drives
 * both the scale animation and the ring's slide into the bubble, and FixedUpdate pins the ring to
 * the centre only after that animation ends.
 */
using UnityEngine;
using System.Collections;

public class BubbleTrap : MonoBehaviour
{
	public float antiGravityMult = 1;
	public bool growOnAwake = true;
	
	private Ring trappedRing;
	private Vector3 initialSpeed;
	private Vector3 ringOriginalPos = Vector3.zero;
	private BubbleTrapTouchListener touchListener;
	private bool isEmpty = true;
	private Task growTask;
	private Vector3 normalScale = Vector3.one;
	
	public virtual void Awake ()
	{
		if(rigidbody){
			// Freezing Z position and all rotation keeps the bubble moving upright in the XY
			// plane.
			rigidbody.constraints =  RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		}

		normalScale = transform.localScale;
		// Scale jumps to 0.1 and grows back to the authored scale over about 0.2 seconds, because
		// GrowTask advances 5 times deltaTime per frame.
		if(growOnAwake){
			float startSize = 0.1f;
			Vector3 initialScale = new Vector3(startSize, startSize, startSize);
			Vector3 finalScale = transform.localScale;
			StartGrowTask(initialScale, finalScale);
		}
		
	}

	public void Start()
	{
		touchListener = GetComponentInChildren<BubbleTrapTouchListener>();
		touchListener.SetBubble(this);
	}
	
	public void Update ()
	{
	}

	public void FixedUpdate()
	{
		if(isEmpty){
			// While empty, velocity is overwritten every physics step, so collisions and gravity
			// can't change its course. It stays zero until SetInitialDirectionAndSpeed is called.
			rigidbody.velocity = initialSpeed;
		}
		else{
			// When full, a constant force of antiGravityMult times the negated XY part of gravity
			// is added each step.
			rigidbody.AddForce(-1 * antiGravityMult * new Vector3(Physics.gravity.x, Physics.gravity.y, 0));
		}
		// growTask is non-null here whenever a ring is trapped, because TrapRing always starts it.
		if(trappedRing != null && !growTask.Running){
			trappedRing.transform.position = transform.position;
		}
	}
	
	void OnCollisionEnter(Collision other){
		Ring ring = other.gameObject.GetComponent<Ring>();
		if(ring && isEmpty){
			TrapRing(ring);
		}
		else{
			BubbleTrap bubble = other.gameObject.GetComponent<BubbleTrap>();
			if(bubble && !isEmpty && bubble.IsEmpty()){
				return;
			}
			Burst();
		}
	}
	
	public void SetInitialDirectionAndSpeed(Vector3 dir, float s){
		// Z is dropped before normalizing. For example, direction (3, 4, 9) with speed 2 gives a
		// velocity of (1.2, 1.6, 0).
		initialSpeed = new Vector3(dir.x, dir.y, 0);
		initialSpeed.Normalize();
		initialSpeed *= s;
	}

	public bool IsEmpty(){
		return isEmpty;
	}

	public void StartGrowTask(Vector3 initialItemScale, Vector3 finalItemScale){
		if(growTask != null && growTask.Running){
			growTask.Stop();
		}
		growTask = new Task(GrowTask(initialItemScale, finalItemScale), true);
	}

	public void Burst(){

		// The collider is disabled first, so no more collisions reach this bubble before the
		// deferred Destroy takes effect.
		GetComponent<Collider>().enabled = false;

		FreeRing();
		ParticleEmitter emitter = ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.BalloonFishImpulse);
		emitter.transform.position = transform.position;
		emitter.transform.rotation = transform.rotation;
		emitter.Emit();

		if(growTask != null && growTask.Running){
			growTask.Stop();
		}

		Destroy(gameObject);
	}
	
	private void TrapRing(Ring ring){
		// Rings that are inactive or already stacked are not trapped, and the bubble stays empty.
		if(!isEmpty || !ring.IsActive() || ring.IsStacked()){
			return;
		}
		trappedRing = ring;
		ringOriginalPos = trappedRing.transform.position;
		// The bubble takes on the ring's mass and keeps 30% of its current velocity.
		rigidbody.mass = ring.rigidbody.mass;
		ring.DisableCollidersAndScripts();
		rigidbody.velocity = rigidbody.velocity * 0.3f;
		isEmpty = false;

		float size = 1.2f;
		// Growth starts from the current scale, so a bubble still growing from Awake continues
		// from where it is to 1.2 times its normal scale.
		Vector3 initialScale = transform.localScale;
		Vector3 finalScale = normalScale * size;
		StartGrowTask(initialScale, finalScale);
	}
	
	private void FreeRing(){
		if(trappedRing == null){
			return;
		}

		trappedRing.EnableCollidersAndScripts();
		trappedRing = null;
	}

	private IEnumerator GrowTask(Vector3 initialItemScale, Vector3 finalItemScale){
		transform.localScale = initialItemScale;
		yield return null;
		float growTime = 0;
		while(growTime < 1){
			growTime += 5 * Time.deltaTime;
			if(growTime > 1){
				growTime = 1;
			}
			transform.localScale = Vector3.Lerp(initialItemScale, finalItemScale, growTime);
			if(trappedRing != null){
				trappedRing.transform.position = Vector3.Lerp(ringOriginalPos, transform.position, growTime);
			}
			yield return null;
		}
	}
}
