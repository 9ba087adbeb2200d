/*
 * Puts a copy of one material on a set of renderers while an effect task runs, and restores each
 * renderer's own material when the effect stops. Awake gathers renderers from this object and from
 * additionalStartingObjects, and more can be added or removed later. StartFX runs the overridable
 * MatFXTask as a Task. Update stops the effect once no renderers are left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MaterialFXController : MonoBehaviour
{
	public Material baseMaterial;
	public GameObject[] additionalStartingObjects;
	public bool applyToCurrentObject = true;
	public bool autoStart = false;
	

	protected Material fxMaterial;

	// Renderers who will suffer the effect
	protected List<Renderer> fxSelectedRenderers;
	protected List<Material> fxSelectedOriginalMats;


	protected Task fxTask;

	public virtual void Awake ()
	{
		fxSelectedRenderers = new List<Renderer>();
		fxSelectedOriginalMats = new List<Material>();
		if(baseMaterial){
			SetFXMaterial(baseMaterial);
		}

		if(applyToCurrentObject){
			AddFXRenderers(this.gameObject);
		}

		for(int i = 0; i < additionalStartingObjects.Length; i++){
			AddFXRenderers(additionalStartingObjects[i]);
		}
	}
	
	public virtual void Start ()
	{
		if(autoStart){
			StartFX();
		}
	}

	public virtual void Update(){
		if(fxSelectedRenderers.Count == 0 && IsRunningFX()){
			StopFX();
		}
	}

	public virtual void SetFXMaterial(Material mat){
		// The effect works on a new Material built from mat, so changing fxMaterial leaves the
		// source asset unchanged.
		fxMaterial = new Material(mat);
	}
	
	public void AddFXRenderers(GameObject fxObj){
		AddFXRenderers(fxObj.GetComponentsInChildren<Renderer>());
	}
	
	public void AddFXRenderers(Renderer[] fxRend){
		for(int i = 0; i < fxRend.Length; i++){
			// Renderers are matched by their GameObject's instance ID, so a second renderer on an
			// object that is already listed is skipped.
			if(!FXContainsRenderer(fxRend[i])){
				fxSelectedRenderers.Add(fxRend[i]);
				// The two lists stay index-aligned: entry i of fxSelectedOriginalMats is the
				// material restored on renderer i.
				fxSelectedOriginalMats.Add(fxRend[i].sharedMaterial);
			}
		}
	}
	
	public void RemoveFXRenderers(GameObject fxObj){
		RemoveFXRenderers(fxObj.GetComponentsInChildren<Renderer>());
	}
	
	public void RemoveFXRenderers(Renderer[] fxRend){
		for(int i = 0; i < fxRend.Length; i++){
			int index = GetIndexForRenderer(fxRend[i]);
			if(index >= 0){
				// The original material is put back before removal, so a renderer that leaves
				// mid-effect shows its own look again.
				fxSelectedRenderers[index].material = fxSelectedOriginalMats[index];
				fxSelectedRenderers.RemoveAt(index);
				fxSelectedOriginalMats.RemoveAt(index);
			}
		}
	}
	
	public bool FXContainsRenderer(Renderer r){
		for(int i = 0; i < fxSelectedRenderers.Count; i++){
			if(fxSelectedRenderers[i].gameObject.GetInstanceID() == r.gameObject.GetInstanceID()){
				return true;
			}
		}
		return false;
	}
	
	public int GetIndexForRenderer(Renderer r){
		for(int i = 0; i < fxSelectedRenderers.Count; i++){
			if(fxSelectedRenderers[i].gameObject.GetInstanceID() == r.gameObject.GetInstanceID()){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Starts the material FX, overriding the task if last one was running
	/// </summary>
	public void StartFX()
	{
		// Nothing starts unless baseMaterial or SetFXMaterial has supplied a material.
		if(!fxMaterial){
			Debug.Log("Warning: No material assigned to FX");
			return;
		}
		// Stopping first ends any running task and restores the originals, so each start begins
		// from the renderers' own materials.
		StopFX();
		fxTask = new Task(MatFXTask());
	}

	/// <summary>
	/// Stops the MaterialFX, changing the Material back to the original
	/// </summary>
	public void StopFX()
	{
		if(fxTask != null && fxTask.Running){
			fxTask.Stop();
		}
		// The restore runs even when no task was running.
		ApplyOriginalMat();
	}

	public void PauseFX(){
		if(fxTask != null && fxTask.Running){
			fxTask.Pause();
		}
	}

	public void ResumeFX(){
		if(fxTask != null && fxTask.Paused){
			fxTask.Unpause();
		}
	}
	
	public bool IsRunningFX()
	{
		if(fxTask != null && fxTask.Running){
			return true;
		}
		return false;
	}

	protected void ApplyMat(Material mat)
	{
		for(int i = 0; i < fxSelectedRenderers.Count; i++)
		{
			fxSelectedRenderers[i].material = mat;
		}
	}

	protected void ApplyOriginalMat()
	{
		for(int i = 0; i < fxSelectedRenderers.Count; i++)
		{
			fxSelectedRenderers[i].material = fxSelectedOriginalMats[i];
		}
	}

	/// <summary>
	/// The actual function which applies the effect to the renderers 
	/// </summary>
	/// <returns>
	/// The FX
	/// </returns>
	protected virtual IEnumerator MatFXTask()
	{
		// The base task only waits one frame; subclasses supply the actual effect.
		yield return null;
	}

	protected void DebugPrintRenderers(string entryMsg){
		Debug.Log(entryMsg);
		for(int i = 0; i < fxSelectedRenderers.Count; i++){
			Debug.Log(fxSelectedRenderers[i].gameObject);
		}
	}
}
