using UnityEngine;

/// <summary>
/// Dispenser fish animations: an idle loop and the dispense played each time DispenserFish puts
/// out a bomb. The dispense length also times how the bomb grows out of the mouth.
/// </summary>
public class DispenserFishAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string DispenseAnim = "dispense";

	public override void Start()
	{
		base.Start();

		PlayIdleWithAction(IdleAnim, DispenseAnim);
	}

	/// <summary>
	/// The dispense clip's length in seconds. Without the clip it is 1 second, the grow time a
	/// bomb has with no dispenser, since Bomb divides by this value.
	/// </summary>
	public float GetDispenseAnimationTime()
	{
		AnimationState state = GetAnimState(DispenseAnim);
		if(state == null || state.length <= 0f){
			return 1f;
		}
		return state.length;
	}

	public void DoDispenseAnim()
	{
		PlayAnim(DispenseAnim);
	}
}
