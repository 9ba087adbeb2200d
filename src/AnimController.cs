using UnityEngine;

/// <summary>
/// Base of the fish and captain animation controllers: thin helpers over the legacy Animation on
/// the same object. A clip the model lacks is skipped, so a missing clip never stops the fish.
/// </summary>
public class AnimController : MonoBehaviour
{
	public virtual void Start()
	{
		if(!animation){
			Debug.Log("Warning: " + name + " has an AnimController but no Animation");
		}
	}

	/// <summary>
	/// The clip's state, or null when there is no Animation or no clip with that name.
	/// </summary>
	protected AnimationState GetAnimState(string clip)
	{
		if(!animation){
			return null;
		}
		return animation[clip];
	}

	protected void SetWrapModeAndLayer(string clip, WrapMode wrapMode, int layer)
	{
		AnimationState state = GetAnimState(clip);
		if(state == null){
			return;
		}
		state.wrapMode = wrapMode;
		state.layer = layer;
	}

	protected void SetBlendModeAndLayer(string clip, AnimationBlendMode blendMode, int layer)
	{
		AnimationState state = GetAnimState(clip);
		if(state == null){
			return;
		}
		state.blendMode = blendMode;
		state.layer = layer;
	}

	/// <summary>
	/// Loops the idle clip on layer 1 and sets the action clip to play once on layer 2 above it, so
	/// the idle loop shows again when the action ends.
	/// </summary>
	protected void PlayIdleWithAction(string idle, string action)
	{
		SetWrapModeAndLayer(idle, WrapMode.Loop, 1);
		SetWrapModeAndLayer(action, WrapMode.Once, 2);
		PlayAnim(idle);
	}

	/// <summary>
	/// Plays the clip from its start. Only clips of the same layer stop, so an action on layer 2
	/// leaves the idle loop on layer 1 running, and the idle shows again when the action ends.
	/// </summary>
	protected void PlayAnim(string clip)
	{
		AnimationState state = GetAnimState(clip);
		if(state == null){
			return;
		}
		state.time = 0f;
		animation.Play(clip);
	}

	/// <summary>
	/// Fades the clip in over whatever is already playing, without stopping it.
	/// </summary>
	protected void BlendAnim(string clip)
	{
		if(GetAnimState(clip) == null){
			return;
		}
		animation.Blend(clip);
	}
}
