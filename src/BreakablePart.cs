/*
 * A fragment of a BreakableObject that gains a Rigidbody and random impulses when broken, then
 * blinks out and destroys itself. The disappear coroutine is paused while the component is
 * disabled and resumed on enable.
 */
using UnityEngine;
using System.Collections;

public class BreakablePart : MonoBehaviour
{
	public float lifeTime = 3;
	
	private MeshRenderer[] meshes;
	private Task dissapearTask;
	
	
	void Start ()
	{
		meshes = GetComponentsInChildren<MeshRenderer>();
	}
	
	void Update ()
	{
	
	}

	void OnEnable(){
		if(dissapearTask != null && dissapearTask.Running && dissapearTask.Paused){
			dissapearTask.Unpause();
		}
	}
	void OnDisable(){
		if(dissapearTask != null && dissapearTask.Running){
			dissapearTask.Pause();
		}
	}

	public void Break(float breakForce, float breakTorque){
		gameObject.AddComponent<Rigidbody>();
		rigidbody.AddForce(SupportMethods.RandomNormalizedVector3() * breakForce, ForceMode.Impulse);
		rigidbody.AddTorque(SupportMethods.RandomNormalizedVector3() * breakTorque, ForceMode.Impulse);
		StartDissapearTask();
	}

	public void StartDissapearTask(){
		if(dissapearTask != null && dissapearTask.Running){
			dissapearTask.Stop();
		}
		dissapearTask = new Task(DissapearSequence(), true);
	}
	IEnumerator DissapearSequence(){
		bool visible = true;
		float totalTime = 0.0f;
		// The part stays visible for half its lifetime, then toggles its meshes every 0.1 seconds
		// until the rest has passed. With lifeTime 3, that is 1.5 seconds still and about 15
		// toggles before Destroy.
		totalTime += lifeTime / 2.0f;
		yield return new WaitForSeconds(totalTime);
		while(totalTime < lifeTime){
			visible = !visible;
			foreach(MeshRenderer renderer in meshes){
				renderer.enabled = visible;
			}
			totalTime += 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		Destroy(gameObject);
	}
}
