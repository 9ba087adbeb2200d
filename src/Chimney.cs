/*
 * A vent that cycles between on and off. Only while on does it emit chimney particles and push
 * MovableItems in its trigger along its up direction. An optional start delay holds it off, after
 * which timerOn and timerOff alternate, and a timer of zero keeps it in its current state. Each
 * switch swaps the renderer's material and asks the morph controller to reshape.
 */
using UnityEngine;

public class Chimney : MonoBehaviour
{
	public float timerOn;
	public float timerOff;
	public float delayToStart = 0;
	public Material offMaterial;
	public Renderer mainRenderer;
	public float impulseForce = 50;
	
	private ParticleEmitter emitter;
	private bool isOn = true;
	private Material originalMaterial;
	private float emitterTimeCount = 0;
	private float emitterTimeCycle = 0;
	private float timer = 0;
	private ChimneyMorphController morphController;
	
	void Start ()
	{
		morphController = GetComponentInChildren<ChimneyMorphController>();
		
		if(mainRenderer){
			originalMaterial = mainRenderer.sharedMaterial;
		}
		if(ParticleController.currentParticleController){
			// The emitter comes from the shared particle controller, and its maximum emission rate
			// sets how often a particle is due.
			SetEmitter(ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.Chimney));
		}
		if(delayToStart > 0){
			isOn = false;
			SetVisualFeedback();
		}
	}
	
	void Update ()
	{
	
		if(delayToStart <= 0){
			if(isOn){
				if(emitter){ //simulating FixedUpdate for more exact impulses number
					if(emitterTimeCount >= emitterTimeCycle){
						emitter.transform.position = transform.position;
						emitter.transform.rotation = transform.rotation;
						// Particles owed since the last emission are emitted together. With
						// maxEmission 20 the cycle is 0.05 s, so a 0.1 s count emits 2.
						int times = Mathf.RoundToInt(emitterTimeCount / emitterTimeCycle);
						emitter.Emit(times);
						emitterTimeCount = Time.deltaTime; // this frame's time starts the next count
					}
					else{
						emitterTimeCount += Time.deltaTime;
					}
				}
				if(timerOn > 0 && timer >= timerOn){
					isOn = false;
					timer = 0;
					SetVisualFeedback();
				}
			}
			else{
				if(timerOff > 0 && timer >= timerOff){
					isOn = true;
					timer = 0;
					SetVisualFeedback();
				}
			}
			// The phase timer advances in both states and is reset to zero on each switch.
			timer += Time.deltaTime;
		}
		else{
			delayToStart -= Time.deltaTime;
			if(delayToStart <= 0){
				isOn = true;
				SetVisualFeedback();
			}
		}
	}
	
	void OnTriggerStay(Collider other){
		if(!isOn){
			return;
		}
		MovableItem item = other.GetComponent<MovableItem>();
		if(item){
			// OnTriggerStay runs every physics step, so the push is applied continuously for as
			// long as the item stays inside.
			item.rigidbody.AddForce(transform.up * impulseForce, ForceMode.Force);
		}
	}
	
	public void SetEmitter(ParticleEmitter pe){
		emitter = pe;
		emitterTimeCycle = 1 / emitter.maxEmission;
		emitterTimeCount = emitterTimeCycle; //Start with count as full
	}
	
	private void SetVisualFeedback(){
		if(isOn){
			if(mainRenderer){
				mainRenderer.material = originalMaterial;
			}
			if(morphController){
				morphController.PlayMorphToOn();
			}
		}
		else{
			if(mainRenderer){
				mainRenderer.material = offMaterial;
			}
			if(morphController){
				morphController.PlayMorphToOff();
			}
		}
	}
}
