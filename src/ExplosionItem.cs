/*
 * Explodes an item at most once. Explode is guarded by the exploded flag, cancels any pending
 * delayed explosion and spawns the explosion prefab with the subclass's secondary particle type.
 * It then runs the OnExplosion hook and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ExplosionItem : MovableItem
{
	public Explosion explosion;
	protected bool exploded;
	protected Task delayExplosionTask;
	protected ParticleController.ComplexEmitterType extraParticlesType;
	
	public void Explode ()
	{
		if (exploded)
		{
			return;
		}
		exploded = true;
		
		if (delayExplosionTask != null && delayExplosionTask.Running)
		{
			delayExplosionTask.Stop ();
		}
			
		if (explosion)
		{
			Explosion explos = Instantiate (this.explosion, this.transform.position, Quaternion.identity) as Explosion;
			explos.SetSecondaryExplosion (extraParticlesType);
		}
		
		OnExplosion ();
		
		Destroy (this.gameObject);
	}
	
	public void DelayedExplode (float delaySeconds)
	{
		if (exploded)
		{
			return;
		}
		
		// A delay that is already running wins; a second DelayedExplode call neither shortens nor
		// extends it.
		if (delayExplosionTask != null && delayExplosionTask.Running)
		{
			return;
		}
		
		delayExplosionTask = new Task (DelayExplodeTask (delaySeconds));
	}
	
	protected virtual void OnExplosion ()
	{
	}
	
	#region Tasks
	IEnumerator DelayExplodeTask (float delaySeconds)
	{
		yield return new WaitForSeconds (delaySeconds);
		Explode ();
	}
	#endregion
}
