/*
 * Spawns a copy of a TouchImpulse prefab at the fish's position and fires a particle burst there.
 * Depending on triggerType, this happens on a touch, on a full touch, or when a MovableItem
 * collides with the fish. Start picks the particle emitter from the current ParticleController
 * according to fishSize. Every trigger path ends in the private CreateImpulse, which scales the
 * impulse force by the touch time it receives. Collisions also run the morpher's inflate cycle and
 * play the attached audio.
 */
using UnityEngine;

public class BalloonFish : Touchable {

	public enum FishSize {
		Small, Big
	}
	public enum TriggerType {
		OnTouch, OnFullTouch, OnCollision, OnTouchAndCollision
	}

    public FishSize fishSize;
	public TriggerType triggerType = TriggerType.OnCollision;
    public TouchImpulse impulseObject;

    private BalloonFishMC morpherController;

    private ParticleEmitter impulseEmitter = null;

	/// <summary>
	/// Only OnCollision fish skip the base setup; every touch-driven trigger type still runs it.
	/// </summary>
	public override void Awake() {
		//Overrided, so it is not precalculated
		if (triggerType != TriggerType.OnCollision ) {
			base.Awake ();
		} 
	}

	public override void Start () {
		base.Start ();

        morpherController = GetComponentInChildren<BalloonFishMC>();
        
        //INITIATE EMITTERS ON CurrentParticleController
        if (ParticleController.currentParticleController)
        {
            // The initial value and the default branch both pick the small emitter, so
            // impulseEmitter is left null only when no current ParticleController exists.
            ParticleController.EmitterType emitterType = ParticleController.EmitterType.BalloonFishImpulse;
            switch (fishSize)
            {
                case BalloonFish.FishSize.Small:
                    emitterType = ParticleController.EmitterType.BalloonFishImpulse;
                    break;
                case BalloonFish.FishSize.Big:
                    emitterType = ParticleController.EmitterType.BigBalloonFishImpulse;
                    break;
                default:
                    emitterType = ParticleController.EmitterType.BalloonFishImpulse;
                    break;
            }
            impulseEmitter = ParticleController.currentParticleController.GetEmitterInstance(emitterType);
        }
    }

	void OnCollisionEnter(Collision other) {
		if (triggerType != TriggerType.OnCollision && triggerType != TriggerType.OnTouchAndCollision) {
			return;
		}
		MovableItem item = other.gameObject.GetComponent<MovableItem>();
		// The morpher must report itself inflated before the cycle runs, so a collision with a
		// deflated fish gives no impulse and no sound.
		if(item && morpherController && morpherController.IsInflated()){
			morpherController.DoInflateCycle ();
            CreateImpulse();
            if (audio)
            {
                audio.Play();
            }
		}
	}

	public override void HandleSimpleTouch (ScreenInput touch, RaycastHit rayHit) {
		if ((triggerType != TriggerType.OnTouch && triggerType != TriggerType.OnTouchAndCollision) ) {
            return;
		}
		// Reacting only to the Began phase gives one impulse per press, however long the finger
		// stays down.
		if (touch.phase == TouchPhase.Began) {
			CreateImpulse();
		}
	}

	public override void HandleStaticTouch(TouchData touch) {
		if (triggerType != TriggerType.OnFullTouch ) {
            return;
		}
		base.HandleStaticTouch ( touch );
		CreateImpulse(touch.GetTime ());
	}

	void CreateImpulse () {
		CreateImpulse(0f);
	}

	private void CreateImpulse (float touchTime) {
		if (impulseObject) {
			// A simple touch or a collision passes 0, so the spawned impulse keeps its prefab
			// force.
			touchTime = Mathf.Clamp (touchTime, 0f, 1f);
			// Worked example: a touch time of 0.4 gives a factor of 1.4, so the force becomes 2.4
			// times the prefab's. Any time at or above 1 is capped at a factor of 3.5, which is
			// 4.5 times the force.
			float extraForceFactor = touchTime * 3.5f / 1f;
			TouchImpulse impulse = Instantiate(impulseObject, this.transform.position, Quaternion.identity) as TouchImpulse;
			// Only the new copy is scaled, so the prefab's own force stays the base for the next
			// impulse.
			impulse.force += impulse.force * extraForceFactor;
			if (impulseEmitter) {
                // The emitter comes from the particle controller, so it is moved onto the fish
                // before it emits.
                impulseEmitter.transform.position = transform.position;
				impulseEmitter.Emit();
			}
		}
	}
}
