using UnityEngine;
using System.Collections.Generic; //Using lists

public class ComplexParticleEmitter : MonoBehaviour {
	private ParticleEmitter[] simpleEmitters = null;
	private float[] emissionCycles = null;
	private float[] emissionTimes = null;

	// Array of emmiters positions and rotations to emit from
	private List<Vector3> emitPositions;
	private List<Quaternion> emitRotations;

	private bool emitAll = true; // True if all simpleEmitters are on


	void Awake(){
		simpleEmitters = GetComponentsInChildren<ParticleEmitter>();
		emissionCycles = new float[simpleEmitters.Length];
		emissionTimes =  new float[simpleEmitters.Length];

		for(int i = 0; i < simpleEmitters.Length; i++){
			// Seconds between particles; with maxEmission 20 one cycle is 0.05 s.
			emissionCycles[i] = 1.0f/simpleEmitters[i].maxEmission;
			emissionTimes[i] = emissionCycles[i];
		}


		emitPositions = new List<Vector3>();
		emitRotations = new List<Quaternion>();
	}

	// Emits the particles at the given positions and rotations on update.  
	// Doesn't matter what is the deltaTime.  It is independent of emission times cycles
	void Update(){
		if(emitPositions.Count > 0){
			for(int i = 0; i < emitPositions.Count; i++){
				// The emitter itself is moved to each queued spot, so it is left at the last
				// queued pose.
				transform.position = emitPositions[i];
				transform.rotation = emitRotations[i];

				for(int j = 0; j < simpleEmitters.Length; j++){
					if(emissionTimes[j] >= emissionCycles[j]){
						// Emits the whole backlog at once: 0.15 s stored against a 0.05 s cycle
						// gives 3 particles.
						int eCount = Mathf.RoundToInt(emissionTimes[j] / emissionCycles[j]);
						simpleEmitters[j].Emit(eCount);
					}
				}
			}

			// Time accrues once per frame for all queued spots; after a burst the count restarts
			// from this frame's time.
			for(int j = 0; j < simpleEmitters.Length; j++){
				if(emissionTimes[j] >= emissionCycles[j]){
					emissionTimes[j] = Time.deltaTime;
				}else{
					emissionTimes[j] += Time.deltaTime;
				}
			}
		}
		// Queued spots last a single frame; callers must requeue every frame to keep emitting.
		emitPositions.Clear();
		emitRotations.Clear();
	}


	#region Public functions
	public bool emit{
		get{
			return emitAll;
		}
		set{
			int totalSimpleEmitters = simpleEmitters.Length;
			for(int i = 0; i < totalSimpleEmitters; i++){
				simpleEmitters[i].emit = value;
			}
			emitAll = value;
		} 
	}

	public void Emit(){
		int totalSimpleEmitters = simpleEmitters.Length;
		for(int i = 0; i < totalSimpleEmitters; i++){
			simpleEmitters[i].Emit();
		}
	}

	public void Emit(int particleCount){
		int totalSimpleEmitters = simpleEmitters.Length;
		for(int i = 0; i < totalSimpleEmitters; i++){
			simpleEmitters[i].Emit(particleCount);
		}
	}


	public void EmitOnUpdateAt(Vector3 position, Quaternion rotation){
		emitPositions.Add(position);
		emitRotations.Add(rotation);
	}
	#endregion
}
