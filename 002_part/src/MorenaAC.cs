using UnityEngine;

/// <summary>
/// Moray animations: an idle loop and the bite played when a ring touches MorenaTrap.
/// </summary>
public class MorenaAC : AnimController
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
