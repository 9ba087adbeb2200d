/*
 * Scales the object by the camera aspect, e.g. 1.778 × 0.5586 ≈ 0.993.
 */
using UnityEngine;

public class MovieScreenAdapter : MonoBehaviour {
	
	public float originalScale = 0.5586445f;
	
	void Awake () {
		
		float aspect = Camera.main.aspect;		
		transform.localScale = new Vector2(aspect*originalScale, aspect*originalScale);
	}
}
