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

		PlayIdleWithAction(IdleAnim, DispenseAnim);
	}

	public void DoDispenseAnim()
	{
		PlayAnim(DispenseAnim);
	}
}
