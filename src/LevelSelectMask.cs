/*
 * Slides the texture offsets of two materials, the lupa and its alpha mask, between two offsets
 * over totalAnimTime, forward or in reverse. When a run finishes it notifies the level menu. Each
 * start stops a running run first, so only one coroutine drives the offsets.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectMask : MonoBehaviour 
{
	public MeshRenderer lupa;
	public MeshRenderer mask;
	public float totalAnimTime = 1.0f;
	public Vector2 initialOffset = Vector2.zero;
	public Vector2 finalOffset = Vector2.zero;
	private bool animReady;
	
	private Task animTask;
	
	private LevelSelectMenuLocal selectionMenu;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void SetSelectionMenu(LevelSelectMenuLocal menu)
	{
		selectionMenu = menu;
	}
	
	public bool IsAnimReady()
	{
		return animReady;
	} 
	
	public void StartForwardAnimation()
	{
		if (animTask != null && animTask.Running)
		{
			animTask.Stop();
		}
		
		animTask = new Task(AnimationTask(initialOffset, finalOffset));
	}
	
	public void StartRetreatAnimation()
	{
		if (animTask != null && animTask.Running)
		{
			animTask.Stop();
		}
		
		animTask = new Task(AnimationTask(finalOffset, initialOffset));
	}
	
	private IEnumerator AnimationTask(Vector2 offset0, Vector2 offset1)
	{
		animReady = false;
		lupa.material.SetTextureOffset("_MainTex", offset0);
		mask.material.SetTextureOffset("_Alpha", offset0);
		float animTime = 0.0f;
		float animPercent = 0.0f;

		Vector2 currentOffset  = lupa.material.GetTextureOffset("_MainTex");
	
		while (true)
		{	
			// Example: with totalAnimTime 1 and frames of 0.4 s the fractions are 0, 0.4, 0.8,
			// then 1. The loop exits on the pass after the fraction reaches exactly 1, so the
			// final offset is always written.
			Vector2 lerpOffset = Vector2.Lerp(currentOffset, offset1, animPercent);
			lupa.material.SetTextureOffset("_MainTex", lerpOffset);
			mask.material.SetTextureOffset("_Alpha", lerpOffset);
			
			if (animPercent != 1.0f)
			{
				animTime += Time.deltaTime;
				animPercent = animTime / totalAnimTime;
				
				if (animPercent > 1.0f)
				{
					animPercent = 1.0f;
				}
			}
			else
			{
				break;
			}
			
			yield return null;
		} 
		
		animReady = true;
		// SetSelectionMenu must have been called before a run ends.
		selectionMenu.HandleMaskAnimEnd();
	}
}
