using UnityEngine;

/// <summary>
/// Explodes on any collision and, if respawn is on, comes back at its first position after
/// respawnTime.
/// </summary>
public class Mine : ExplosionItem
{
	public bool respawn = true;
	public float respawnTime = 5f;
	
	public MineRespawnControl respawnControl;
	private MineRespawnControl respawnControlInstance;

	public override void Awake ()
	{
		base.Awake ();
		if (this.rigidbody)
		{
			// Mines can't turn, unlike other items, which only have Z frozen.
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		}
		this.type = ItemType.Mine;
		
		extraParticlesType = ParticleController.ComplexEmitterType.MineExplosion;
		
		// A mine makes its own respawn control here. Respawned mines are handed the existing one,
		// and SetRespawnControlInstance removes the one made here, so the controls never multiply.
		if (respawn && !respawnControlInstance && respawnControl)
		{
			respawnControlInstance = Instantiate (respawnControl) as MineRespawnControl;
			respawnControlInstance.SetPosAndRot (this.transform);
			respawnControlInstance.SetRespawnTime (respawnTime);
		}
	}
	
	public void SetRespawnControlInstance (MineRespawnControl instance)
	{
		// A respawned mine awakes before it is handed the control, so the one its Awake made goes.
		if (respawnControlInstance && respawnControlInstance != instance)
		{
			Destroy (respawnControlInstance.gameObject);
		}
		this.respawnControlInstance = instance;
		respawn = true;
	}

	void OnCollisionEnter (Collision other)
	{
		Explode ();
	}
	
	protected override void OnExplosion ()
	{
		base.OnExplosion ();
		
		if (respawn && respawnControlInstance)
		{
			respawnControlInstance.StartRespawnCountdown ();
		}
	}
}
