/*
 * Keeps one ParticleController per scene through a static slot and clones each emitter prefab
 * assigned in the inspector into a single shared scene instance. Awake claims the slot and builds
 * the instances; a second controller destroys its GameObject and builds none. Callers reach the
 * live controller through currentParticleController and fetch an instance by enum value from
 * GetEmitterInstance or GetComplexEmitterInstance. Both getters return null for None and for any
 * type whose prefab was left empty. OnDestroy frees the slot only when the owning controller goes
 * away.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
	//--- Enumerations ----------------------------------------------------------------------------------------
	
	public enum EmitterType{
		/// <summary>
		/// None has no backing emitter, so GetEmitterInstance returns null for it.
		/// </summary>
		None,
		Watercourse,
		Bubbles,
		Chimney,
		ClassicBubbles,
		MainBubbles,
		BalloonFishImpulse,
		BigBalloonFishImpulse
	}
	
	public enum ComplexEmitterType{
		/// <summary>
		/// None has no backing emitter, so GetComplexEmitterInstance returns null for it.
		/// </summary>
		None,
		Explosion,
		BombExplosion,
		MineExplosion,
		ShipExplosion,
		RockExplosion,
		SmokeTrail,
		Fuse,
		ShipImpact,
		RockImpact
	}
	
	//--- Variables -------------------------------------------------------------------------------------------
	
	//local variables for set-up emitters on inspector
	public ParticleEmitter watercourseEmitter;
	public ParticleEmitter bubblesEmitter;
	public ParticleEmitter chimneyEmitter;
	public ParticleEmitter classicBubblesEmitter;
	public ParticleEmitter mainBubblesEmitter;
	public ParticleEmitter balloonFishEmitter;
	public ParticleEmitter bigBalloonFishEmitter;
	
	
	/// <summary>
	/// Prefabs for the composite effects; any one left empty gets no instance, and its getter case
	/// then returns null.
	/// </summary>
	public ComplexParticleEmitter explosionEmitter;
	public ComplexParticleEmitter bombExplosionEmitter;
	public ComplexParticleEmitter mineExplosionEmitter;
	public ComplexParticleEmitter shipExplosionEmitter;
	public ComplexParticleEmitter rockExplosionEmitter;
	public ComplexParticleEmitter smokeTrailEmitter;
	public ComplexParticleEmitter fuseEmitter;
	public ComplexParticleEmitter shipImpactEmitter;
	public ComplexParticleEmitter rockImpactEmitter;
	
	
	//emitters instances properties
	protected ParticleEmitter waterEmitterInstance;
	protected ParticleEmitter bubblesEmitterInstance;
	protected ParticleEmitter chimneyEmitterInstance;
	protected ParticleEmitter classicBubblesEmitterInstance;
	protected ParticleEmitter mainBubblesEmitterInstance;
	protected ParticleEmitter balloonFishEmitterInstance;
	protected ParticleEmitter bigBalloonFishEmitterInstance;
	
	/// <summary>
	/// Each of these holds one clone made in Awake, and the getters return that same object on
	/// every call, so all callers share and reconfigure one emitter per type.
	/// </summary>
	protected ComplexParticleEmitter explosionEmitterInstance;
	protected ComplexParticleEmitter bombExplosionEmitterInstance;
	protected ComplexParticleEmitter mineExplosionEmitterInstance;
	protected ComplexParticleEmitter shipExplosionEmitterInstance;
	protected ComplexParticleEmitter rockExplosionEmitterInstance;
	protected ComplexParticleEmitter smokeTrailEmitterInstance;
	protected ComplexParticleEmitter fuseEmitterInstance;
	protected ComplexParticleEmitter shipImpactEmitterInstance;
	protected ComplexParticleEmitter rockImpactEmitterInstance;
	
	
	
	//method for singleton mode
	protected bool currentSingleton;
	/// <summary>
	/// Holds the first controller to wake in the current scene; once that one is destroyed it goes
	/// back to null, and the next controller to wake takes the slot.
	/// </summary>
	public static ParticleController currentParticleController = null;
	
	//--- Main Methods ----------------------------------------------------------------------------------------
	
	
	void Awake(){
		
		//setting singleton controller
		if(currentParticleController == null){
			// currentSingleton records ownership, so OnDestroy and the early return below can tell
			// the owner from a duplicate.
			currentParticleController = this;
			currentSingleton = true;
		}else{
			Debug.Log("Warning: Trying to instantiate more than one ParticleController");
			// Unity defers Destroy until after the current frame's update loop, so the duplicate
			// still runs the rest of Awake; the currentSingleton check below is what stops it from
			// cloning a second set of emitters.
			Destroy(gameObject);
		}
		//-------------------------------
		
		if(!currentSingleton) return;

		//initializing emitters
		if(watercourseEmitter){
			// Each prefab is cloned into the scene with emit set to false, so the clone does not
			// emit from the moment it is created.
			waterEmitterInstance = Instantiate(watercourseEmitter) as ParticleEmitter;
			waterEmitterInstance.emit = false;
		}
		if(bubblesEmitter){
			bubblesEmitterInstance = Instantiate(bubblesEmitter) as ParticleEmitter;
			bubblesEmitterInstance.emit = false;
		}
		if(chimneyEmitter){
			chimneyEmitterInstance = Instantiate(chimneyEmitter) as ParticleEmitter;
			chimneyEmitterInstance.emit = false;
		}
		if(classicBubblesEmitter){
			classicBubblesEmitterInstance = Instantiate(classicBubblesEmitter) as ParticleEmitter;
			classicBubblesEmitterInstance.emit = false;
		}
		if(mainBubblesEmitter){
			mainBubblesEmitterInstance = Instantiate(mainBubblesEmitter) as ParticleEmitter;
			mainBubblesEmitterInstance.emit = false;
		}
		if(balloonFishEmitter){
			balloonFishEmitterInstance = Instantiate(balloonFishEmitter) as ParticleEmitter;
			balloonFishEmitterInstance.emit = false;
		}
		if(bigBalloonFishEmitter){
			bigBalloonFishEmitterInstance = Instantiate(bigBalloonFishEmitter) as ParticleEmitter;
			bigBalloonFishEmitterInstance.emit = false;
		}
		
		
		// The complex emitters follow the same rule: clone only when the prefab is assigned, then
		// set emit to false.
		if(explosionEmitter){
			explosionEmitterInstance = Instantiate(explosionEmitter) as ComplexParticleEmitter;
			explosionEmitterInstance.emit = false;
		}
		if(bombExplosionEmitter){
			bombExplosionEmitterInstance = Instantiate(bombExplosionEmitter) as ComplexParticleEmitter;
			bombExplosionEmitterInstance.emit = false;
		}
		if(mineExplosionEmitter){
			mineExplosionEmitterInstance = Instantiate(mineExplosionEmitter) as ComplexParticleEmitter;
			mineExplosionEmitterInstance.emit = false;
		}
		if(shipExplosionEmitter){
			shipExplosionEmitterInstance = Instantiate(shipExplosionEmitter) as ComplexParticleEmitter;
			shipExplosionEmitterInstance.emit = false;
		}
		if(rockExplosionEmitter){
			rockExplosionEmitterInstance = Instantiate(rockExplosionEmitter) as ComplexParticleEmitter;
			rockExplosionEmitterInstance.emit = false;
		}
		if(smokeTrailEmitter){
			smokeTrailEmitterInstance = Instantiate(smokeTrailEmitter) as ComplexParticleEmitter;
			smokeTrailEmitterInstance.emit = false;
		}
		if(fuseEmitter){
			fuseEmitterInstance = Instantiate(fuseEmitter) as ComplexParticleEmitter;
			fuseEmitterInstance.emit = false;
		}
		if(shipImpactEmitter){
			shipImpactEmitterInstance = Instantiate(shipImpactEmitter) as ComplexParticleEmitter;
			shipImpactEmitterInstance.emit = false;
		}
		if(rockImpactEmitter){
			rockImpactEmitterInstance = Instantiate(rockImpactEmitter) as ComplexParticleEmitter;
			rockImpactEmitterInstance.emit = false;
		}
	}
	
	void OnDestroy(){
		//clear singleton controller in last scene
		if(currentSingleton){
			// A destroyed duplicate never owned the slot, so skipping this keeps the live
			// controller registered.
			currentParticleController = null;
		}
	}
	
	/// <summary>
	/// Looks up the clone for a simple emitter type. The result is null for None, for an unassigned
	/// prefab, or when called on a duplicate whose Awake returned before cloning.
	/// </summary>
	public ParticleEmitter GetEmitterInstance(EmitterType emitterType){
		ParticleEmitter emitter = null;
		switch(emitterType){
		case EmitterType.Watercourse:
			emitter = waterEmitterInstance;
			break;
		case EmitterType.Bubbles:
			emitter = bubblesEmitterInstance;
			break;
		case EmitterType.Chimney:
			emitter = chimneyEmitterInstance;
			break;
		case EmitterType.ClassicBubbles:
			emitter = classicBubblesEmitterInstance;
			break;
		case EmitterType.MainBubbles:
			emitter = mainBubblesEmitterInstance;
			break;
		case EmitterType.BalloonFishImpulse:
			emitter = balloonFishEmitterInstance;
			break;
		case EmitterType.BigBalloonFishImpulse:
			emitter = bigBalloonFishEmitterInstance;
			break;
		default: break;
		}
		return emitter;
	}
	
	/// <summary>
	/// Works like GetEmitterInstance for composite emitters, with the same null cases; for example,
	/// ShipImpact with no shipImpactEmitter assigned yields null.
	/// </summary>
	public ComplexParticleEmitter GetComplexEmitterInstance(ComplexEmitterType emitterType){
		ComplexParticleEmitter emitter = null;
		switch(emitterType){
		case ComplexEmitterType.Explosion:
			emitter = explosionEmitterInstance;
			break;
		case ComplexEmitterType.BombExplosion:
			emitter = bombExplosionEmitterInstance;
			break;
		case ComplexEmitterType.MineExplosion:
			emitter = mineExplosionEmitterInstance;
			break;
		case ComplexEmitterType.ShipExplosion:
			emitter = shipExplosionEmitterInstance;
			break;
		case ComplexEmitterType.RockExplosion:
			emitter = rockExplosionEmitterInstance;
			break;
		case ComplexEmitterType.SmokeTrail:
			emitter = smokeTrailEmitterInstance;
			break;
		case ComplexEmitterType.Fuse:
			emitter = fuseEmitterInstance;
			break;
		case ComplexEmitterType.ShipImpact:
			emitter = shipImpactEmitterInstance;
			break;
		case ComplexEmitterType.RockImpact:
			emitter = rockImpactEmitterInstance;
			break;
		default: break;
		}
		return emitter;
	}
}
