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

		SetWrapModeAndLayer(IdleAnim, WrapMode.Loop, 1);
		// Played once on the layer above, so the idle loop shows again when it ends.
		SetWrapModeAndLayer(PunchAnim, WrapMode.Once, 2);

		PlayAnim(IdleAnim);
	}

	public void DoPunchAnim()
	{
		PlayAnim(PunchAnim);
	}
}
