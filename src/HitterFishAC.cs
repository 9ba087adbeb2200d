using UnityEngine;

/// <summary>
/// Hitter fish animations: an idle loop and the punch. HitterFish pushes the item itself, and only
/// when it finds this controller.
/// </summary>
public class HitterFishAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string PunchAnim = "punch";

	public override void Start()
	{
		base.Start();

		PlayIdleWithAction(IdleAnim, PunchAnim);
	}

	public void DoPunchAnim()
	{
		PlayAnim(PunchAnim);
	}
}
