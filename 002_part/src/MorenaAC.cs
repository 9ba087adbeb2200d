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
