/*
 * Runs a tutorial hint on a GUI3DItem. A finger fades in and shrinks to press, the button and
 * bubbles react, then the finger grows back and fades out. This happens once, or repeatedly when
 * loop is set. Start begins the hint; StopPulsing hides the finger and bubbles and puts the bubble
 * and button scales back.
 */
using UnityEngine;
using System.Collections;

public class TutorialFingerPress : MonoBehaviour
{
	public GameObject finger;
	public TutorialBubblesPress bubbles;
	public bool loop = false;
	public float pressSizeMultiplier = 0.5f;
	public float animTime = 1f;
	public float waitTime = 1f;
	private GUI3DItem button;
	private Task pressTask;
	private Vector3 originalScale;
	private Vector3 bubblesScale;
	private Color originalColor;
	private bool firstAnim = true;
	
	void Start () {
		button = GetComponent<GUI3DItem>();
		// The colour is read from sharedMaterial while fades write renderer.material, which Unity
		// gives the renderer as its own copy, so originalColor stays the reference.
		originalColor = finger.renderer.sharedMaterial.color;
		finger.SetActive(false);
		
		StartPulsing();
	}

	void Update () {
	}

	public void StartPulsing(){
		// The rest scales are captured only once, so restarting partway through a press does not
		// store the pressed scales as the rest scales.
		if (firstAnim){
			originalScale = finger.transform.localScale;
			bubblesScale = bubbles.transform.localScale;
			firstAnim = false;
		}
		if (pressTask != null && pressTask.Running){
			pressTask.Stop();
		}
		pressTask = new Task(PressTask(), true);
	}
	
	public void StopPulsing(){
		if (pressTask != null && pressTask.Running){
			pressTask.Stop();
		}
	
		finger.SetActive(false);
		bubbles.gameObject.SetActive(false);
		bubbles.transform.localScale = bubblesScale;
		button.SetOriginalScale();
	}

	IEnumerator PressTask () {
	
		// Taken from the rest scale, so with the default multiplier 0.5 a unit-scale finger presses
		// down to 0.5.
		Vector3 pressScale = originalScale * pressSizeMultiplier;
		// The one-second delay comes only before the first press; later cycles wait waitTime at
		// their end instead.
		yield return new WaitForSeconds(1f);
		do{
			float growTime = 0;
			// Shrinking and growing each take half of animTime, which is 0.5 seconds with the
			// default of 1.
			float maxTime = animTime/2;
			
			finger.SetActive(true);
			
			finger.renderer.material.color = new Color(originalColor.r,originalColor.g,originalColor.b,0);
			float fadeSpeed = 1.5f;
			float alpha = 0;
			
			// At a fade speed of 1.5 per second, reaching a full alpha of 1 takes about two thirds
			// of a second.
			while(alpha < originalColor.a){
				alpha = finger.renderer.material.color.a + fadeSpeed * Time.deltaTime;
					
				if(alpha > originalColor.a) alpha = originalColor.a;
				
				finger.renderer.material.color = new Color(originalColor.r,originalColor.g,originalColor.b,alpha);
				yield return null;
			}
			
			while (growTime < maxTime) {
				growTime += Time.deltaTime;
				if (growTime > maxTime)
					growTime = maxTime;
				
				float percent = growTime / maxTime;
				finger.transform.localScale = Vector3.Lerp(originalScale,pressScale,percent);
				yield return null;
			}
			
			// Bubbles grow by the amount the button shrinks: a feedbackScale of 0.9 scales them by
			// 1.1. Their rest scale is restored below, or by StopPulsing.
			bubbles.transform.localScale *= 1f + (1f - button.feedbackScale);
			bubbles.PlayAnimations();
			button.SetFeedbackScale();
			
			// The button holds its feedback scale for this long, then it and the bubbles return to
			// rest before the finger lifts.
			yield return new WaitForSeconds( waitTime/2 );
			
			button.SetOriginalScale();
			bubbles.transform.localScale = bubblesScale;
			growTime = 0;

			while (growTime < maxTime) {
				growTime += Time.deltaTime;
				if (growTime > maxTime)
					growTime = maxTime;
				
				float percent = growTime / maxTime;
				finger.transform.localScale = Vector3.Lerp(pressScale,originalScale,percent);
				yield return null;
			}
			
			alpha = finger.renderer.material.color.a;
			
			// Fades from whatever alpha the finger has down to 0, after which the finger is
			// hidden.
			while(alpha > 0){
				alpha = finger.renderer.material.color.a - fadeSpeed * Time.deltaTime;
					
				if(alpha < 0) alpha = 0;
				
				finger.renderer.material.color = new Color(originalColor.r,originalColor.g,originalColor.b,alpha);
				yield return null;
			}

			finger.SetActive(false);
			yield return new WaitForSeconds( waitTime );
		}while(loop);
	}
}
