using UnityEngine;
using System.Collections;

/// <summary>
/// Cannon fish animations: an idle loop and the shot. The shot makes its GunnerFish fire at the
/// clip's firing moment, which is the only way the fish ever fires.
/// </summary>
public class GunnerFishAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string FireAnim = "fire";

	/// <summary>
	/// Seconds into the fire clip at which the ball leaves; a shorter clip fires at its end.
	/// </summary>
	public float fireMoment = 0.25f;

	private GunnerFish fishController;
	private bool firePending = false;

	public override void Start()
	{
		base.Start();

		PlayIdleWithAction(IdleAnim, FireAnim);
	}

	public void SetFishController(GunnerFish fish)
	{
		fishController = fish;
	}

	public void DoFireAnim()
	{
		// One shot at a time: Fire uses up the loaded ball, so a second tap during the shot
		// must not fire again.
		if(firePending){
			return;
		}
		firePending = true;
		PlayAnim(FireAnim);
		StartCoroutine(FireAtMoment());
	}

	/// <summary>
	/// Turning the object off (its tile leaving the view) stops a pending shot's coroutine, so the
	/// shot is dropped and the next tap may fire.
	/// </summary>
	void OnDisable()
	{
		firePending = false;
	}

	private IEnumerator FireAtMoment()
	{
		float wait = fireMoment;
		AnimationState state = GetAnimState(FireAnim);
		if(state != null && state.length < wait){
			wait = state.length;
		}
		yield return new WaitForSeconds(wait);

		firePending = false;
		if(fishController){
			fishController.Fire();
		}
	}
}
