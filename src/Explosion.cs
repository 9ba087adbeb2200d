/*
 * Plays up to two particle effects at its own position and, within the same Start call, pushes
 * nearby rigidbodies, sets off nearby explosive items and hits nearby breakable objects. It then
 * removes its GameObject after explosionTime seconds. The layer masks are static, so every
 * instance shares them, and each Awake rewrites them from layer names before any Start reads them.
 * The emitter types have to be set through SetMainExplosion and SetSecondaryExplosion before Start
 * runs, because Start reads them only once.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	private ComplexParticleEmitter mainParticlesEmitter;
	private ComplexParticleEmitter secondaryParticlesEmitter;
	
	private ParticleController.ComplexEmitterType mainExplosionType = ParticleController.ComplexEmitterType.Explosion;
	private ParticleController.ComplexEmitterType secondaryExplosionType = ParticleController.ComplexEmitterType.None;
	
	public float explosionRadius = 5f;
	public float explosionBreakRadius = 2f;
	public float explosionDamage = 50f;
	public float explosionPower = 1000f;
	public float explosionTime = 2f;


	public static int explosionBodiesMask = 1;
	public static int explosionBreakableMask = 1;
	private void Awake() {
		explosionBodiesMask = (1 << LayerMask.NameToLayer("FullRings")) | (1 << LayerMask.NameToLayer("Items")) | (1 << LayerMask.NameToLayer("ItemsAntiDefault"));
		explosionBreakableMask = (1 << LayerMask.NameToLayer("BreakableObject"));
	}
	
	// Use this for initialization
	void Start () {
		if(ParticleController.currentParticleController != null) {
			if(mainExplosionType != ParticleController.ComplexEmitterType.None) {
				mainParticlesEmitter = ParticleController.currentParticleController.GetComplexEmitterInstance(mainExplosionType);
				if(mainParticlesEmitter) {
					mainParticlesEmitter.transform.position = this.transform.position;
					mainParticlesEmitter.transform.rotation = this.transform.rotation;
					mainParticlesEmitter.Emit();
				}
			}

			if(secondaryExplosionType != ParticleController.ComplexEmitterType.None) {
				secondaryParticlesEmitter = ParticleController.currentParticleController.GetComplexEmitterInstance(secondaryExplosionType);
				if(secondaryParticlesEmitter) {
					secondaryParticlesEmitter.transform.position = this.transform.position;
					secondaryParticlesEmitter.transform.rotation = this.transform.rotation;
					secondaryParticlesEmitter.Emit();
				}
			}
		}

		// A collider carrying an ExplosionItem is told to explode after 0.05 seconds and is not
		// pushed. Any other hit gets the force only if its rigidbody is non-kinematic, because
		// physics forces do not move kinematic bodies.
		Collider[] collidedDetectors = Physics.OverlapSphere(this.transform.position, explosionRadius, explosionBodiesMask);
		
		int totalDetectors = collidedDetectors.Length;
		for(int i=0; i<totalDetectors; ++i) {
			ExplosionItem currentItem = collidedDetectors[i].gameObject.GetComponent<ExplosionItem>();
			if(currentItem) {
				currentItem.DelayedExplode(0.05f);
			} else if(collidedDetectors[i].rigidbody) {
				if(!collidedDetectors[i].rigidbody.isKinematic) {
					collidedDetectors[i].rigidbody.AddExplosionForce(explosionPower, this.transform.position, explosionRadius);
				}
			}
		}

		// Breakables are searched with a separate radius, 2 by default against 5 for bodies, so an
		// object has to be closer to be broken than to be pushed.
		Collider[] collidedBreakables = Physics.OverlapSphere(this.transform.position, explosionBreakRadius, explosionBreakableMask);

		int totalBreakables = collidedBreakables.Length;
		for(int i=0; i<totalBreakables; ++i) {
			BreakableObject currentBreakable = collidedBreakables[i].gameObject.GetComponent<BreakableObject>();
			if(currentBreakable) {
				currentBreakable.HandleHit(this.transform.position);
			} 
		}
		
		// explosionTime only delays removal of the GameObject; every effect above has already
		// happened during Start.
		Destroy(this.gameObject, explosionTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetMainExplosion(ParticleController.ComplexEmitterType expType) {
		mainExplosionType = expType;
	}
	
	public void SetSecondaryExplosion(ParticleController.ComplexEmitterType expType) {
		secondaryExplosionType = expType;
	}
	
	
	
}
