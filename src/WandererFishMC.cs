using UnityEngine;

public class WandererFishMC : MorpherController {
	private bool inflated = false;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public bool IsInflated(){
		return inflated;
	}	

	public virtual void Inflate(){
		// Index 0 is taken as the inflated shape and 1 as the deflated one; both need at least two
		// meshes.
		PlayMorphToMeshIndex(0);
		inflated = true;
	}

	public virtual void Deflate(){
		PlayMorphToMeshIndex(1);
		inflated = false;
	}
}
