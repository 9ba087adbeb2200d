using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Captain animations for the menu: an idle loop, and actions played one at a time when the
/// captain is tapped.
/// </summary>
public class CaptainAC : AnimController
{
	public static string IdleAnim = "idle";
	public static string[] ActionAnims = { "action01", "action02", "action03" };

	public override void Start()
	{
		base.Start();

		SetWrapModeAndLayer(IdleAnim, WrapMode.Loop, 1);
		// Actions play once on the layer above, so the idle loop shows again when one ends.
		for(int i = 0; i < ActionAnims.Length; i++){
			SetWrapModeAndLayer(ActionAnims[i], WrapMode.Once, 2);
		}

		PlayAnim(IdleAnim);
	}

	/// <summary>
	/// Plays one of the actions the model has, picked at random; a new tap replaces the action
	/// being played.
	/// </summary>
	public void DoRandomAction()
	{
		List<string> available = new List<string>();
		for(int i = 0; i < ActionAnims.Length; i++){
			if(GetAnimState(ActionAnims[i]) != null){
				available.Add(ActionAnims[i]);
			}
		}
		if(available.Count == 0){
			return;
		}
		PlayAnim(available[Random.Range(0, available.Count)]);
	}
}
