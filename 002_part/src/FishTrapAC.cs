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

		SetWrapModeAndLayer(IdleAnim, WrapMode.Loop, 1);
		// Played once on the layer above, so the idle loop shows again when it ends.
		SetWrapModeAndLayer(BiteAnim, WrapMode.Once, 2);

		PlayAnim(IdleAnim);
	}

	public void DoBiteAnim()
	{
		PlayAnim(BiteAnim);
	}
}
