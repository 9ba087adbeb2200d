using UnityEngine;

/// <summary>
/// Makes its object grow and shrink around its rest scale to draw attention (the tutorial's
/// propeller buttons) until StopPulsing puts it back at rest.
/// </summary>
public class PulsingControl : MonoBehaviour
{
	public float pulseAmount = 0.1f;		//largest growth, as a fraction of the rest scale
	public float pulsesPerSecond = 1f;

	private bool pulsing = true;
	private bool hasRestScale = false;
	private Vector3 restScale;
	private float pulseTime = 0f;

	void Update()
	{
		if (!pulsing)
		{
			return;
		}
		// The rest scale is read on the first pulse, after every Start has laid the object out.
		if (!hasRestScale)
		{
			restScale = transform.localScale;
			hasRestScale = true;
		}
		pulseTime += Time.deltaTime;
		float wave = 0.5f - 0.5f * Mathf.Cos(pulseTime * pulsesPerSecond * 2f * Mathf.PI);
		transform.localScale = restScale * (1f + pulseAmount * wave);
	}

	public void StopPulsing()
	{
		if (pulsing && hasRestScale)
		{
			transform.localScale = restScale;
		}
		pulsing = false;
	}
}
