/*
 * Drives the chimney's on and off shapes. Each call morphs the mesh to index 0 or 1 through the
 * base controller and, alongside it, scales the colliders group to 1 or 0.7 over the same
 * morphTime.
 */
using UnityEngine;
using System.Collections;

public class ChimneyMorphController : MorpherControllerMesh
{
	public GameObject collidersGroup;
	
	private Task scaleCollidersTask;
	private float collidersMorphScale = 0.7f;
	

	public void PlayMorphToOn(){
		PlayMorphToMeshIndex(0);
		StartCollidersScale(1.0f);
	}
	public void PlayMorphToOff(){
		PlayMorphToMeshIndex(1);
		StartCollidersScale(collidersMorphScale);
	}
	
	private void StartCollidersScale(float finalScale){
		if(scaleCollidersTask != null && scaleCollidersTask.Running){
			scaleCollidersTask.Stop();
		}
		scaleCollidersTask = new Task(ScaleCollidersTask(finalScale), true);
	}
	IEnumerator ScaleCollidersTask(float finalScale){
		float time = 0;
		// The lerp starts from the current scale, so a reversal midway animates from wherever the
		// last scaling stopped. A morphTime of zero or less skips the loop and sets the final
		// scale at once.
		Vector3 currentVectorScale = collidersGroup.transform.localScale;
		Vector3 finalVectorScale = new Vector3(finalScale, finalScale, finalScale);
		while((time <= morphTime) && (morphTime > 0)){
			time += Time.deltaTime;
			float percent = time / morphTime;
			collidersGroup.transform.localScale = Vector3.Lerp(currentVectorScale, finalVectorScale, percent);
			yield return new WaitForEndOfFrame();
		}
		collidersGroup.transform.localScale = finalVectorScale;
	}
}
