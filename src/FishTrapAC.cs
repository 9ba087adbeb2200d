using UnityEngine;

/// <summary>
/// Trap fish animations: an idle loop and the bite played when FishTrap catches a ring.
/// </summary>
public class FishTrapAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string BiteAnim = "bite";

	public override void Start()
	{
		base.Start();

		PlayIdleWithAction(IdleAnim, BiteAnim);
	}

	public void DoBiteAnim()
	{
		PlayAnim(BiteAnim);
	}
}
