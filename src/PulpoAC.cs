/*
 * Sets up the octopus clips in Start. Idle loops, the tentacle up and down clips hold their last
 * frame, and both hit clips ping-pong at 0.2 speed. The arm clips are blended and limited to the
 * arm transforms. Start finishes by playing idle and blending in the tentacles-up clip.
 */
using UnityEngine;

public class PulpoAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string UpTentacles = "subiendodotentaculos";
	public static string DownTentacles =  "bajandotentaculos";
	public static string HitLeft = "golpe02";
	public static string HitRight = "golpe01";

	public Transform leftArm;
	public Transform rightArm;

	public override void Start()
	{
		base.Start();

		SetWrapModeAndLayer(IdleAnim, WrapMode.Loop, 1);

		SetWrapModeAndLayer(UpTentacles, WrapMode.ClampForever, 1);
		SetBlendModeAndLayer(UpTentacles,AnimationBlendMode.Blend, 2);
		// Mixing transforms restrict the clip to the arms and their children, so the rest of the
		// body keeps the idle motion.
		animation[UpTentacles].AddMixingTransform(leftArm);
		animation[UpTentacles].AddMixingTransform(rightArm);

		SetWrapModeAndLayer(DownTentacles, WrapMode.ClampForever, 1);
		SetBlendModeAndLayer(DownTentacles,AnimationBlendMode.Blend, 2);
		animation[DownTentacles].AddMixingTransform(leftArm);
		animation[DownTentacles].AddMixingTransform(rightArm);

		SetWrapModeAndLayer(HitLeft, WrapMode.PingPong, 1);
		SetBlendModeAndLayer(HitLeft,AnimationBlendMode.Blend, 2);
		animation[HitLeft].AddMixingTransform(leftArm);
		animation[HitLeft].speed = 0.2F;
		
		SetWrapModeAndLayer(HitRight, WrapMode.PingPong, 1);
		SetBlendModeAndLayer(HitRight,AnimationBlendMode.Blend, 2);
		animation[HitRight].AddMixingTransform(rightArm);
		animation[HitRight].speed = 0.2F;

		PlayAnim(IdleAnim);
		BlendAnim(UpTentacles);
	}
}
