/*
 * Holds the spot of a mine under the same parent. After StartRespawnCountdown it waits
 * respawnTime, spawns a new mine there, hands itself to that mine and scales it up from 0.1 over
 * scaleTime. Calling it again cancels a pending respawn.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MineRespawnControl : MonoBehaviour
{
	public Mine minePrefab;
	private Task respawnTask;
	private float respawnTime = 1f;
	private float scaleTime = 0.5f;
	
	public void SetRespawnTime (float time)
	{
		this.respawnTime = time;
	}
	
	public void SetPosAndRot (Transform trans)
	{
		this.transform.parent = trans.parent;
		this.transform.position = trans.position;
		this.transform.rotation = trans.rotation;
	}

	public void StartRespawnCountdown ()
	{
		if (respawnTask != null && respawnTask.Running)
		{
			respawnTask.Stop ();
		}
		respawnTask = new Task (RespawnTask (), true);
	}
	
	IEnumerator RespawnTask ()
	{
		yield return new WaitForSeconds (respawnTime);
		Mine mine = Instantiate (minePrefab, this.transform.position, this.transform.rotation) as Mine;
		mine.transform.parent = this.transform.parent;
		// Handing this control over makes the new mine destroy the control its own Awake created.
		mine.SetRespawnControlInstance (this);
		
		float initialScale = 0.1f;
		Vector3 initialItemScale = new Vector3 (initialScale, initialScale, initialScale);
		Vector3 finalItemScale = mine.transform.localScale;
		mine.transform.localScale = initialItemScale;
		
		yield return null;
		
		//Scale the Mine
		float currentScaleTime = 0;
		while (currentScaleTime <= scaleTime)
		{
			mine.transform.localScale = Vector3.Lerp (initialItemScale, finalItemScale, currentScaleTime / scaleTime);
			currentScaleTime += Time.deltaTime;
			yield return null;
		}
		// The loop can stop just short of the end, so the exact prefab scale is set last.
		mine.transform.localScale = finalItemScale;
	}
}
