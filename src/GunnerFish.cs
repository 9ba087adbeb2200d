/*
 * Holds one cannon ball at a time from its trigger and pins it at the exit point. A touch plays
 * the fire animation, and the animation calls Fire, which launches the ball along the exit point's
 * up axis. After a shot, or when the loaded ball leaves the trigger, a reload wait blocks loading.
 * While a ball is loaded, the cannon object is in the shared CanonGlow effect. Firing also shows
 * the explosion sprites and emitter, and Update hides each sprite once its animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunnerFish : AllyFish
{
	public float fireSpeed = 40;

	public Transform exitPoint;
	public GameObject canonObject;
	public AnimatedSprite[] explosionSprites;

	private GunnerFishAC animController;

	private ComplexParticleEmitter explosionEmitterReference; // Copy to use for the explosion

	private MovableItem itemToFire = null;

	private bool canReload = true;
	private Task reloadWait = null;
	private float reloadWaitTime = 1.0f; // How much time does it has to wait, so the fish doesn't fire too fast

	public override void Start ()
	{
		base.Start ();
		animController = GetComponentInChildren<GunnerFishAC> ();
		animController.SetFishController (this);

		if (ParticleController.currentParticleController != null) {
				// Without a ParticleController the emitter stays null, and ShowExplosion skips it.
				explosionEmitterReference = ParticleController.currentParticleController.GetComplexEmitterInstance (ParticleController.ComplexEmitterType.Explosion);
		}

		// Sprites start stopped and inactive, so nothing shows before the first shot.
		HideExplosion ();
	}

	public override void Update ()
	{
		base.Update ();
		if (itemToFire != null) {
				// Pinning the ball every frame keeps physics from pulling it away from the exit
				// point.
				FixBulletPos ();
		}

		UpdateExplosion ();
	}

	void OnTriggerEnter (Collider other)
	{
		LoadItem (other);
	}

	/// <summary>
	/// Loading on Stay lets a ball already inside the trigger be taken once the reload wait ends,
	/// without it having to re-enter.
	/// </summary>
	void OnTriggerStay (Collider other)
	{
		LoadItem (other);
	}

	void OnTriggerExit (Collider other)
	{
		if (itemToFire == null) {
				return;
		}
		MovableItem item = other.GetComponent<MovableItem> ();
		// Only the loaded ball clears the slot, matched by ItemId; other items leaving are
		// ignored.
		if (item && item.ItemId == itemToFire.ItemId) {
				itemToFire = null;
				StartReloadWait ();
		}
	}

	public override void DoAction ()
	{
		base.DoAction ();
		// With nothing loaded a touch does nothing, so the fire animation only starts while a ball
		// is held.
		if (itemToFire == null) {
				return;
		}
		animController.DoFireAnim ();
	}

	/// <summary>
	///  Function called from animation controller
	/// </summary>
	public void Fire ()
	{
		Vector3 direction = exitPoint.TransformDirection (Vector3.up);
		itemToFire.rigidbody.velocity = direction * fireSpeed;

		if (itemToFire.Type == MovableItem.ItemType.CanonBall) {
			((CanonBall) (itemToFire)).SetAsFired ();
		}
		itemToFire = null;
		StartReloadWait ();
		audio.Play ();

		ShowExplosion ();
		SharedMatFXController.currentMatFXController.RemoveObjectFromFX (canonObject, SharedMatFXController.MatFXID.CanonGlow);
	}

	/// <summary>
	/// Loads the item to be fired, doesn't change the item's velocity
	/// </summary>
	private void LoadItem (Collider other)
	{
		if (itemToFire != null) {
				return;
		}

		if (!canReload) {
				return;
		}

		MovableItem item = other.GetComponent<MovableItem> ();
		if (item && item.Type == MovableItem.ItemType.CanonBall) {
				// A caught ball that was marked fired is reset to unfired, so it can be launched
				// again.
				if (((CanonBall) item).Fired) {
						((CanonBall) item).SetAsUnfired ();
				}
				itemToFire = item;
				FixBulletPos ();
				SharedMatFXController.currentMatFXController.AddObjectToFX (canonObject, SharedMatFXController.MatFXID.CanonGlow);
				SharedMatFXController.currentMatFXController.StartFXIfNeeded (SharedMatFXController.MatFXID.CanonGlow);
		}
	}

	/// <summary>
	/// To assure the items on the gunner don't move too much 
	/// </summary>
	private void FixBulletPos ()
	{
		// z is forced to 0, keeping the ball in the play plane.
		itemToFire.transform.position = new Vector3 (exitPoint.position.x, exitPoint.position.y, 0f);
		itemToFire.rigidbody.velocity = Vector3.zero;
		itemToFire.rigidbody.angularVelocity = Vector3.zero;
	}

	#region Explosion methods

	private void HideExplosion ()
	{
		foreach (AnimatedSprite sprite in explosionSprites) {
			sprite.Stop ();
			sprite.gameObject.SetActive (false);
		}
	}

	private void ShowExplosion ()
	{
		foreach (AnimatedSprite sprite in explosionSprites) {
			sprite.gameObject.SetActive (true);
			sprite.Play ();
		}

		if (explosionEmitterReference) {
			explosionEmitterReference.transform.position = exitPoint.position;
			explosionEmitterReference.transform.rotation = exitPoint.rotation;
			explosionEmitterReference.Emit ();
		}
	}

	// Update explosion state.  If an animation is not being played it disappears
	private void UpdateExplosion ()
	{
		foreach (AnimatedSprite sprite in explosionSprites) {
			if (!sprite.IsPlayingAnim ()) {
				sprite.gameObject.SetActive (false);
			}
		}
	}
	#endregion

	private void StartReloadWait ()
	{
		// Stopping the old wait means each new call restarts the full reloadWaitTime delay.
		if (reloadWait != null && reloadWait.Running) {
				reloadWait.Stop ();
		}

		reloadWait = new Task (ReloadWaitTask ());
	}

	private IEnumerator ReloadWaitTask ()
	{
		canReload = false;
		yield return new WaitForSeconds (reloadWaitTime);
		canReload = true;
	}
}
