using UnityEngine;
using System.Collections;

/// <summary>
/// Class which takes several summits values and morph them.  It is farm to execute when you need some 
/// character animations which the bones can't do.  It is quite memory expensive, so it can't be abused.
/// Not very well tested yet
/// </summary>
public class MorpherController : MonoBehaviour
{
	protected enum MorphType{
		FullSequence,TargetMesh
	};

	public Mesh[] meshes;/// Array which to save the morph.  Every summit position should be in the same order in every array

	public float morphTime = 1;/// The time the morph will take to compute.  It's only for vertex morphing, it has nothing to do with shapekeys

	public WrapMode wrapMode = WrapMode.Loop;/// What to do once the morph has finished. 

	public bool morphAutomatically = false;

	protected Mesh mMesh;

	protected int srcMesh = -1;
	protected int dstMesh = -1;
	protected float mWeight = -1;

	/// <summary>
	/// Used when the Morpher is set for playing a morph sequence
	/// </summary>
	protected MorphType morphType;

	/// <summary>
	/// Limits the time, so the morph is limited between 0 and this value
	/// </summary>
	protected float limitTime = -1;

	protected bool morphing = false;

	protected Task morphTask;

	protected bool canMorph = true;

	protected float automaticTime = 0;/// Used to treat time in the wrap modes where time is outside the bounds.

	/// <summary>
	/// Setups the MeshMorpher, initializes the Meshes and search the SkinnedMeshRenderer for applying
	/// the morphed meshes
	/// </summary>
	public virtual void Awake()
	{
		
		//Check whether everything has been setted up
		for(int i = 0;i < meshes.Length;i++)
		{
			if(meshes[i] == null)
			{
				Debug.Log("MeshMorpher mesh  " + i + " has not been setup correctly");
				morphAutomatically = false;
				canMorph = false;
				return;
			}
		}
		
		
		// Each mesh is copied so the morph never reads or writes the shared asset.
		for(int i = 0; i < meshes.Length; i++)
		{
			meshes[i] = (Mesh)Instantiate(meshes[i]);
		}
		
		
		//It doesn't make sense to create it.  
		if(meshes.Length < 2)
		{
			Debug.Log("The mesh morpher needs at least 2 source meshes");
			morphAutomatically = false;
			canMorph = false;
			return;
		}
		
		InitializeMeshes();
		
		
		// Every mesh is checked against this vertex count, since SetComplexMorph lerps vertex i of
		// two meshes into slot i of mMesh.
		int vertexCount = mMesh.vertexCount;
		
		for(int i = 0; i < meshes.Length;i++)
		{
			if(meshes[i].vertexCount != vertexCount)
			{	
				Debug.Log("Mesh " + i + " doesn't have the same number of vertices as the first mesh");
				morphAutomatically = false;
				canMorph = false;
				return;
			}
		}
		
		srcMesh = 0;
		// Sequence time runs from 0 to the last index; with 4 meshes it spans 0..3, one unit per
		// pair.
		limitTime = meshes.Length - 1;
	}
	
	/// <summary>
	/// Check if it has to morph from the start
	/// </summary>
	public virtual void Start()
	{
		if(morphAutomatically){
			PlayMorph();
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Resume the morph task if necessary
	/// </summary>
	public virtual void OnEnable(){
		// Only a paused running task is resumed; a finished one is left alone.
		if(morphTask != null && morphTask.Running)
		{
			if(morphTask.Paused)
			{
				morphTask.Unpause();
			}
		}
	}

	/// <summary>
	/// Pause the morph task if morphing
	/// </summary>
	public virtual void OnDisable(){
		if(morphTask != null && morphTask.Running){
			morphTask.Pause();
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is morphing.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is morphing; otherwise, <c>false</c>.
	/// </returns>
	public bool IsMorphing()
	{
		return morphing;
	}

	/// <summary>
	/// Create the mesh morph movement from the first mesh to the last one
	/// </summary>
	public void PlayFullMorphSequence()
	{
		limitTime = meshes.Length - 1;
		morphType = MorphType.FullSequence;
		PlayMorph();
	}	

	/// <summary>
	/// Create the mesh morph movement from the current mesh or from the first one if idling 
	/// to the target mesh
	/// </summary>
	/// <param name="targetIndex">
	/// The target mesh index.
	/// </param>
	public void PlayMorphToMeshIndex(int targetIndex)
	{
		// limitTime 1 makes time the plain 0..1 weight between srcMesh and this index.
		dstMesh = targetIndex;
		limitTime = 1;
		morphType = MorphType.TargetMesh;
		PlayMorph();
	}

	/// <summary>
	/// Plays the previously defined mesh morph
	/// </summary>
	public void PlayMorph()
	{
		// Stopping first keeps two coroutines from writing the same mesh.
		StopMorph();
		if(canMorph)
		{
			automaticTime = 0;
			mWeight = 0;

			// The task starts running at once; PlayMorph must come after setting morphType,
			// limitTime and dstMesh.
			morphTask = new Task(MorphCoroutine());
		}	
		else
		{
			Debug.Log ("Warning: A MorpherController can't morph with current settings!");
		}
	}
	
	/// <summary>
	/// Stops the morph
	/// </summary>
	public void StopMorph()
	{
		if(morphTask != null && morphTask.Running)
		{
			morphTask.Stop();
		}
		morphing = false;
	}

	/// <summary>
	/// Setups the meshes.  Different from the morpher you are trying to get.  When overloading 
	/// you can save the variable to a MeshFilter, Skinned Mesh Renderer, etc.
	/// You also have to add the asigning the initial mesh and set it as a new instance in the mMesh var
	/// </summary>
	protected virtual void InitializeMeshes()
	{
		// Assigning the first mesh and then a copy of it keeps the renderer from drawing the
		// shared asset.
		SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = meshes[0];
		
		//MESH
		mMesh = (Mesh)Instantiate(skin.sharedMesh);
		skin.sharedMesh = mMesh;
	}

	/// <summary>
	/// Coroutine which will execute the morph sequence or the target mesh morph depending on the situation
	/// </summary>
	/// <returns>
	/// The coroutine.
	/// </returns>
	protected IEnumerator MorphCoroutine()
	{
		morphing = true;
		while(morphing)
		{
			// Scaling by limitTime keeps morphTime as the whole run: with 4 meshes and morphTime
			// 2, time advances 1.5 units per second.
			float delta = Time.deltaTime * limitTime / morphTime;
			automaticTime += delta;

			float time;
			switch(wrapMode)
			{
			case WrapMode.Loop:
				//Wait until time finishes, then set it back to the first value
				time = Mathf.Repeat(automaticTime, limitTime);
				break;
			case WrapMode.PingPong:
				//Wait until time finishes, then set playback direction to the opposite 
				time = Mathf.PingPong(automaticTime,limitTime);
				break;
			default:
				//Wait until time finishes then stop
				time =  Mathf.Clamp(automaticTime ,0,limitTime);
				// Only the clamped modes end the loop; Loop and PingPong run until StopMorph.
				if(time == limitTime){
					morphing = false;
				}
				break;
			}


			if(morphType == MorphType.FullSequence){
				SetMorphSequence(time);
			}else{
				SetMorphToTarget(time);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Sets the distribution of morph sequences according to the time, where 0 will be the 
	/// first mesh and 1 will be last one
	/// </summary>
	/// <param name="t">
	/// A <see cref="System.Single"/>
	/// </param>
	protected void SetMorphSequence(float t)
	{
		
		int pairStart = (int)t;
		// Clamping to Length-2 keeps pairStart+1 in range, so t equal to the last index gives the last
		// pair at weight 1 instead of overrunning.
		pairStart = Mathf.Clamp(pairStart,0,meshes.Length-2);
		float pairWeight = t - pairStart;
		pairWeight = Mathf.Clamp(t - pairStart, 0f ,1f);
		
		SetComplexMorph(pairStart, pairStart+1 , pairWeight); 
	}

	/// <summary>
	/// Sets the morph towards the target according to the time, where 0 will be 
	/// the first mesh and 1 will the target one
	/// </summary>
	/// <param name="t">
	/// A <see cref="System.Single"/>
	/// </param>
	protected void SetMorphToTarget(float t)
	{
		SetComplexMorph(srcMesh,dstMesh,t);
	}
	
	/// <summary>
	/// Sets the source mesh, target mesh and the morph value which will determine the positions
	/// porpotion from each one is taking
	/// </summary>
	/// <param name="srcIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="dstIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="t">
	/// A <see cref="System.Single"/>
	/// </param>
	protected void SetComplexMorph(int srcIndex, int dstIndex,float t)
	{
		// Skips rebuilding the vertices when nothing changed, as with a clamped morph that holds
		// its last frame.
		if(srcMesh == srcIndex && dstMesh == dstIndex && Mathf.Approximately(mWeight,t)){
			return;
		}
			
		srcMesh = srcIndex;
		dstMesh = dstIndex;
		mWeight = t;

		//Change the vertices
		Vector3[] srcSummits = meshes[srcIndex].vertices;
		Vector3[] dstSummits = meshes[dstIndex].vertices;
		Vector3[] lerpSummits = new Vector3[mMesh.vertexCount];
		
		for(int i = 0; i < lerpSummits.Length;i++)
		{
			lerpSummits[i] = Vector3.Lerp(srcSummits[i],dstSummits[i],t);
		}
		
		
		mMesh.vertices = lerpSummits;
		mMesh.RecalculateBounds();
		// Once the target is fully reached it becomes the source, so the next PlayMorphToMeshIndex
		// starts from the current shape.
		if(Mathf.Approximately(mWeight, 1f))
		{
			srcMesh = dstMesh;
		}
	}
}
