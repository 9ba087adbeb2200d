/*
 * When fixAspect is set, locks the view to ratioWidth:ratioHeight at startup. It either sets the
 * main camera's aspect directly or shrinks this camera's viewport rect to add bars.
 */
using UnityEngine;

public class CameraAspectFix : MonoBehaviour {
	public bool fixAspect = false;
	public bool useBoxing = false;
	public float ratioWidth = 4f;
	public float ratioHeight = 3f;

	void Start () {
		if( ! fixAspect ){
			return;
		}

		if( ! useBoxing ) {
			SetCameraAspect();
		}else{
			SetCameraAspectWithBoxing();
		}
	}

	protected void SetCameraAspect(){
		Camera.main.aspect = ratioWidth / ratioHeight;
	}

	protected void SetCameraAspectWithBoxing(){
		float targetAspect = ratioWidth / ratioHeight;
		float currentAspect = (float)Screen.width / Screen.height;
		
		// This is the ratio of screen aspect to target aspect. For example, a 16:9 screen with a
		// 4:3 target gives 1.78 / 1.33, about 1.33.
		float boxing = currentAspect / targetAspect;
		
		
		Camera myCamera = GetComponent<Camera>();
		// A screen narrower than the target keeps full width and centres a reduced height, which
		// gives bars above and below.
		if( boxing < 1 )
		{
			Rect rect = myCamera.rect;
			
			rect.width = 1.0f;
			rect.height = boxing;
			rect.x = 0;
			rect.y = (1.0f - boxing) / 2.0f;
			
			myCamera.rect = rect;
		}
		else if( boxing > 1 ){
			// For example, 1.33 gives a width of 0.75 and x = 0.125, which centres the view with
			// bars at the sides. A ratio of exactly 1 leaves the rect unchanged.
			float inverseBoxing = 1 / boxing;
			
			Rect rect = myCamera.rect;
			
			rect.width = inverseBoxing;
			rect.height = 1.0f;
			rect.x = (1.0f - inverseBoxing) / 2.0f;
			rect.y = 0f;
			
			myCamera.rect = rect;
		}
	}
}
