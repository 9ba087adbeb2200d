/*
 * Runs a timed fuse on a bomb. Start launches a countdown that waits three quarters of seconds,
 * flashes for the last quarter, then calls the Explode it inherits from ExplosionItem. A dispenser
 * can grow the bomb out of its mouth through StartGrowTask. Disabling the object pauses the
 * countdown and enabling resumes it. OnExplosion stops both tasks and asks the dispenser to
 * restart before the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Bomb : ExplosionItem
{
	public float seconds = 10f;
	/// <summary>
	/// Factor applied to initialScale on danger flashes, used only after SetInitialScale has been
	/// called.
	/// </summary>
	float dangerScale = 1.1f;
	
	public Renderer bombRenderer;
	public Material normalMaterial, dangerMaterial;
	public Transform fusePoint;
	
	private Vector3 initialScale;
	private bool usingScaleChange;
	private bool usingDangerMaterial;
	
	private Task countdownTask;
	private ComplexParticleEmitter fuseEmitter;
	
	private Task growTask;
	private DispenserFish dispenserFish;
	private BombTouchListener touchListener;

	public override void Awake ()
	{
		base.Awake ();
		this.type = ItemType.Bomb;
		extraParticlesType = ParticleController.ComplexEmitterType.BombExplosion;
		
		// The touch listener sits on a child and is handed this bomb, so a tap detonates it.
		touchListener = GetComponentInChildren<BombTouchListener> ();
		if (touchListener)
		{
			touchListener.SetBomb (this);
		}
	}

	public override void Start ()
	{
		// Stops any earlier countdown, so a repeated Start restarts the fuse instead of running
		// two timers.
		if (countdownTask != null && countdownTask.Running)
		{
			countdownTask.Stop ();
		}
		countdownTask = new Task (CountdownTask (), true);
		
		if (ParticleController.currentParticleController != null)
		{
			SetEmitter (ParticleController.currentParticleController.GetComplexEmitterInstance (ParticleController.ComplexEmitterType.Fuse));
		}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		//Emission of fuse
		if (fuseEmitter && fusePoint)
		{
			fuseEmitter.EmitOnUpdateAt (fusePoint.position, fusePoint.rotation);
		}
	}
	
	void OnEnable ()
	{
		if (countdownTask != null && countdownTask.Running && countdownTask.Paused)
		{
			countdownTask.Unpause ();
		}
	}
	
	void OnDisable ()
	{
		if (countdownTask != null && countdownTask.Running)
		{
			countdownTask.Pause ();
		}
	}
	
	public void SetDispenserFish (DispenserFish f)
	{
		dispenserFish = f;
	}
	
	public void SetEmitter (ComplexParticleEmitter pe)
	{
		fuseEmitter = pe;
	}
	
	public void SetInitialScale (Vector3 iniScale)
	{
		this.initialScale = iniScale;
		// The flashes change the renderer scale only once this is set; until then they only swap
		// materials.
		usingScaleChange = true;
	}
	
	public void StartGrowTask ()
	{
		if (growTask != null && growTask.Running)
		{
			growTask.Stop ();
		}
		growTask = new Task (GrowTask (), true);
	}
	
	protected override void OnExplosion ()
	{
		base.OnExplosion ();
		
		if (growTask != null && growTask.Running)
		{
			growTask.Stop ();
		}
		
		if (countdownTask != null && countdownTask.Running)
		{
			countdownTask.Stop ();
		}
		
		//We must add an extra bomb in the spot of the dispenserFish when it is destroyed
		if (dispenserFish)
		{
			dispenserFish.RestartDispense ();
		}
	}
	
	#region Coroutines
	IEnumerator CountdownTask ()
	{
		// With seconds 10 the task waits 7.5 s, then toggles every 0.25 s across the last 2.5 s,
		// about ten flashes, and then explodes.
		float quarterSeconds = seconds / 4;
		yield return new WaitForSeconds (seconds - quarterSeconds);
		
		float remainingSeconds = quarterSeconds;
		float changeInterval = quarterSeconds / 10;
		
		while (remainingSeconds > 0)
		{
			if (usingDangerMaterial)
			{
				bombRenderer.material = normalMaterial;
				if (usingScaleChange)
				{
					bombRenderer.transform.localScale = initialScale;
				}
			}
			else
			{
				bombRenderer.material = dangerMaterial;
				if (usingScaleChange)
				{
					bombRenderer.transform.localScale = initialScale * dangerScale;
				}
			}
			
			usingDangerMaterial = !usingDangerMaterial;
			remainingSeconds -= changeInterval;
			yield return new WaitForSeconds (changeInterval);
		}
		
		//Explode!
		Explode ();
	}

	IEnumerator GrowTask ()
	{
		float startScale = 0.1f;
		Vector3 initialItemScale = new Vector3 (startScale, startScale, startScale);
		// The target size is the scale the bomb has when the task begins; the bomb then starts at
		// a uniform 0.1 and grows back to that size.
		Vector3 finalItemScale = this.transform.localScale;
		transform.localScale = initialItemScale;
		
		yield return null;
		
		float growTime = 0;
		float normalizedGrowTime = 0;
		// Without a dispenser the growth takes 1 s. With one, the bomb also moves from innerMouth
		// to mouth over the dispense time, so a 2 s time gives half the growth and half the travel
		// at 1 s.
		float maxTime = dispenserFish ? dispenserFish.GetDispenseMaxTime () : 1f;
		
		while (normalizedGrowTime < 1)
		{
			growTime += Time.deltaTime;
			normalizedGrowTime = growTime / maxTime;	//[0...1]
			if (normalizedGrowTime > 1)
			{
				normalizedGrowTime = 1f;
			}
			
			if (dispenserFish)
			{
				transform.position = Vector3.Lerp (dispenserFish.innerMouth.transform.position, dispenserFish.mouth.transform.position, normalizedGrowTime);
			}
			transform.localScale = Vector3.Lerp (initialItemScale, finalItemScale, normalizedGrowTime);
			
			yield return null;	
		}
	}
	#endregion
}
