using UnityEngine;
using System.Collections;

/// <summary>
/// Puffer fish morpher. Mesh 0 is the inflated shape and mesh 1 the deflated one, as in
/// WandererFishMC, but this fish starts inflated: it deflates and inflates again in one cycle,
/// and reports inflated only once the cycle is over.
/// </summary>
public class BalloonFishMC : MorpherController {
	private bool inflated = true;

	private Task inflateCycleTask;

	public override void Awake () {
		base.Awake ();
		// Each half of the cycle is a one-way morph; a looping mode would never reach its shape.
		wrapMode = WrapMode.Once;
	}

	public bool IsInflated(){
		return inflated;
	}

	/// <summary>
	/// A call during a cycle is ignored, so the fish always ends the cycle inflated.
	/// </summary>
	public void DoInflateCycle(){
		if(inflateCycleTask != null && inflateCycleTask.Running){
			return;
		}
		inflateCycleTask = new Task(InflateCycle());
	}

	private IEnumerator InflateCycle(){
		inflated = false;

		// Each half lasts at least morphTime, even when the meshes are missing and nothing morphs.
		PlayMorphToMeshIndex(1);
		float endTime = Time.time + morphTime;
		while(IsMorphing() || Time.time < endTime){
			yield return null;
		}

		PlayMorphToMeshIndex(0);
		endTime = Time.time + morphTime;
		while(IsMorphing() || Time.time < endTime){
			yield return null;
		}

		inflated = true;
	}
}
