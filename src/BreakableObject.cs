/*
 * Breakable scenery that loses one hit point per impact and shatters when none remain. Hits come
 * from fired CanonBall triggers or from direct HandleHit calls. While points remain, each child
 * BreakablePart is nudged away from the hit and the renderers flash a damage material. On the last
 * hit the parts are detached and given Break impulses, an explosion is spawned and every cached
 * collider is disabled. Awake caches the colliders, the renderers and their shared materials so
 * the flash can restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BreakableObject : MonoBehaviour
{
	public float hitPoints = 3;
	public float breakScale = 0.01f;
	public float breakForce = 5;
	public float breakTorque = 1;
	public float visualFeedbackTime = 0.1f;
	public AudioSource damageSound;
	public AudioSource brokenSound;
	public Material damageMaterial;
	public Explosion explosion;
	public ParticleController.ComplexEmitterType impactType;
	public ParticleController.ComplexEmitterType explosionMainType;
	public ParticleController.ComplexEmitterType explosionSecType;
	public Transform explosionPoint;
	public bool useExplosionPointPosition = true;
	public bool useExplosionPointRotation = false;

	private BreakablePart[] parts;
	private bool broken = false;
	private Collider[] colliders;
	private Renderer[] breakableRenderers;
	/// <summary>
	/// Parallel to breakableRenderers: entry i is the shared material that renderer i had at Awake,
	/// and it is put back after each damage flash.
	/// </summary>
	private Material[] originalMaterials;
	private Task visualDamageFeedbackTask;
	
	public virtual void Awake ()
	{
		colliders = GetComponentsInChildren<Collider>();
		breakableRenderers = GetComponentsInChildren<Renderer>();
		originalMaterials = new Material[breakableRenderers.Length];
		for(int i = 0; i < breakableRenderers.Length; i++){
			originalMaterials[i] = breakableRenderers[i].sharedMaterial;
		}
	}
	
	public virtual void Start ()
	{
		parts = GetComponentsInChildren<BreakablePart>();

		// With no point assigned, the object's own transform is used, so explosion placement
		// always has a transform to read.
		if(!explosionPoint){
			explosionPoint = transform;
		}
	}
	
	public virtual void Update ()
	{
	}

	public bool IsBroken(){
		return broken;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if(broken){
			return;
		}
		CanonBall canonBall = other.gameObject.GetComponent<CanonBall>();
		// The ball is marked unfired before the hit is handled, so later triggers that check Fired
		// ignore the same ball.
		if(canonBall && canonBall.Fired){
			canonBall.SetAsUnfired();
			HandleHit(canonBall.gameObject, canonBall.transform.position);
		}
	}

	public virtual void HandleHit(Vector3 hitPosition){
		HandleHit(null, hitPosition);
	}
	public virtual void HandleHit(GameObject objectHit, Vector3 hitPosition){
		// Hit points are a float reduced by one per hit. With the default 3, the third hit reaches
		// 0 and breaks the object, and any value of 1 or less breaks on the first hit.
		hitPoints--;
		if(hitPoints <= 0){ //Object was destroyed
			if(brokenSound){
				brokenSound.transform.parent = transform.parent;
				brokenSound.Play();
			}
			if(explosion){
				Vector3 position = (useExplosionPointPosition ? explosionPoint.position : transform.position);
				Quaternion rotation = (useExplosionPointRotation ? explosionPoint.rotation : Quaternion.identity);
				Explosion explosionScript = Instantiate(explosion, position, rotation) as Explosion;
				explosionScript.SetMainExplosion(explosionMainType);
				explosionScript.SetSecondaryExplosion(explosionSecType);
			}
			foreach(BreakablePart part in parts){
				// Parts are moved to this object's parent before Break, so they no longer follow
				// this transform, and each part runs its own disappear sequence.
				part.transform.parent = transform.parent;
				part.Break(breakForce, breakTorque);
			}
			for(int i = 0; i < colliders.Length; i++){
				colliders[i].enabled = false;
			}
			broken = true;
		}
		else{
			if(damageSound){
				damageSound.Play();
			}
			foreach(BreakablePart part in parts){
				// Each part is pushed breakScale units along the direction from the hit point to
				// its position, then rotated about that direction by a random signed amount of up
				// to breakScale. With 0.01, each hit shifts every part a hundredth of a unit.
				Vector3 normal = part.transform.position - hitPosition;
				normal.Normalize();
				part.transform.position += normal * breakScale;
				part.transform.RotateAround(normal, SupportMethods.RandomSign() * Random.value * breakScale);
			}
			StartVisualDamageFeedback();
		}
		// Impact particles run on both damaging and breaking hits, but only when the hitting
		// object is known, because the emitter is aimed at it. The position-only overload passes
		// null and so skips them.
		if(objectHit && impactType != ParticleController.ComplexEmitterType.None){
			ComplexParticleEmitter emitter = ParticleController.currentParticleController.GetComplexEmitterInstance(impactType);
			if(emitter){
				emitter.transform.position = hitPosition;
				emitter.transform.LookAt(objectHit.transform);
				emitter.Emit();
			}
		}
	}

	protected void StartVisualDamageFeedback(){
		// A flash that is still running is stopped first, so rapid hits restart the timer instead
		// of overlapping.
		if(visualDamageFeedbackTask != null && visualDamageFeedbackTask.Running){
			visualDamageFeedbackTask.Stop();
		}
		visualDamageFeedbackTask = new Task(VisualDamageFeedbackTask(), true);
	}
	protected IEnumerator VisualDamageFeedbackTask(){
		// Without a damage material the coroutine ends at once and the renderers keep their
		// materials.
		if(damageMaterial){
			for(int i = 0; i < breakableRenderers.Length; i++){
				breakableRenderers[i].material = damageMaterial;
			}
			yield return new WaitForSeconds(visualFeedbackTime);
			for(int i = 0; i < breakableRenderers.Length; i++){
				breakableRenderers[i].material = originalMaterials[i];
			}
		}
	}

	/// <summary>
	/// Copies world position and rotation from src to dst. For each child of dst, it then recurses
	/// into the src child found by the same name, and children without a match are left unchanged.
	/// </summary>
	protected void CopyTransformsRecurse(Transform src, Transform dst){
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst){
			Transform curSrc = src.Find(child.name);
			if (curSrc){
				CopyTransformsRecurse(curSrc, child);
			}
		}
	}
}
