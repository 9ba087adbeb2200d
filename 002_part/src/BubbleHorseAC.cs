using UnityEngine;

/// <summary>
/// Sea horse animations: an idle loop and the spit played each time BubbleHorse sends out a
/// bubble.
/// </summary>
public class BubbleHorseAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string DispenseAnim = "dispense";

	public override void Start()
	{
		base.Start();

		SetWrapModeAndLayer(IdleAnim, WrapMode.Loop, 1);
		// Played once on the layer above, so the idle loop shows again when it ends.
		SetWrapModeAndLayer(DispenseAnim, WrapMode.Once, 2);

		PlayAnim(IdleAnim);
	}

	public void DoDispenseAnim()
	{
		PlayAnim(DispenseAnim);
	}
}
