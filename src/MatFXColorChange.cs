/*
 * Lerps the effect material's color from the original color to targetColor over changeTime seconds
 * and applies it to every selected renderer each frame. When a pass ends, wrapMode decides whether
 * to loop, ping-pong or finish.
 */
using UnityEngine;
using System.Collections;

public class MatFXColorChange : MaterialFXController
{
	public Color targetColor = Color.white;
	public float changeTime = 1;
	public WrapMode wrapMode;
	///    Restores the color to the original one once it's done.  If WrapMode is not set to once
	/// 	it won't restore it until the FX is stoped
	public bool restoreWhenDone = true;
	public float holdTime = 0;

	protected Color originalColor;
	protected bool instantChange = false;


	public override void Awake ()
	{
		base.Awake();
		if(changeTime <= 0f){
			// A changeTime of zero or less reaches targetColor in one step and never divides by
			// changeTime.
			instantChange = true;
		}
	}

	public override void SetFXMaterial (Material mat)
	{
		base.SetFXMaterial (mat);
		if(mat.HasProperty("_Color")){
			originalColor = mat.color;
		}else{
			Debug.Log("Warning: Trying to apply a Change Color FX over a Material without a color property");
			// With no _Color property the lerp starts and ends on targetColor.
			originalColor = targetColor;
		}
	}

	protected override IEnumerator MatFXTask()
	{
		Color startColor = originalColor;
		Color endColor = targetColor;

		float currentTime = 0f;
		float lerpTime = 0f; //Used for interpolation

		bool done = false;

		yield return null;


		while(!done)
		{
			currentTime += Time.deltaTime;
			if(currentTime >= changeTime || instantChange){
				currentTime = changeTime;
				done = true;
			}
			lerpTime = instantChange ? 1f : currentTime / changeTime;
			fxMaterial.color = Color.Lerp(startColor, endColor, lerpTime);
			ApplyMat(fxMaterial);
			
			if(done){
				switch(wrapMode){
				case WrapMode.Loop:
					currentTime = 0;
					done = false;
					break;
				case WrapMode.PingPong:
					currentTime = 0;
					done = false;
					// Swapping the ends makes the next pass run back; for example, white to red,
					// then red to white.
					Color auxColor = startColor;
					startColor = endColor;
					endColor = auxColor;
					break;
				}

				

				// holdTime pauses on the reached color before the next pass or before the restore.
				if(holdTime > 0f){
					yield return new WaitForSeconds(holdTime);
				}else{
					yield return null;
				}
			}else{
				yield return null;
			}
		}


		//Restore the color if necessary
		if(restoreWhenDone){
			ApplyOriginalMat();
		}
	}
}
