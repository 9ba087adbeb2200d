/*
 * Reveals map progress paths one at a time. Callers mark indices with ShowProgress and flag
 * delayed ones with AddAnimPathFor. On the first Update a task walks the paths in order; for each
 * marked index it waits 0.25 seconds if that index is flagged, then shows only that path and its
 * paired object. The walk ends on the highest marked path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapProgress : MonoBehaviour
{
	public GameObject[] progressPaths;
	public GameObject[] disablePaths;
	List<int> enabledPaths;
	List<int> animPaths;

	Task animPathTask;

	void Start () 
	{
	
	}

	bool firstUpdate = true;
	void Update () 
	{
		if(firstUpdate)
		{
			StartAnimMap();
			firstUpdate = false;
		}
	}

	public int GetMaximunProgress()
	{
		return progressPaths.Length;
	}

	public void ShowProgress(int index)
	{
		// Out-of-range indices are clamped: with 5 paths, 7 becomes 4 and -2 becomes 0. Duplicates
		// are kept.
		if(index < 0)
			index = 0;
		if(index >= progressPaths.Length)
			index = progressPaths.Length - 1;
		VerifyEnabledList();
		enabledPaths.Add(index);
		enabledPaths.Sort();
	}

	public void AddAnimPathFor(int displacement, int area)
	{
		VerifyAnimList();
		// Stores area minus displacement, so area 3 with displacement 1 flags path 2.
		animPaths.Add(area - displacement);
		animPaths.Sort();
	}

	void StartAnimMap()
	{
		if(animPathTask != null && animPathTask.Running)
			animPathTask.Stop();
		animPathTask = new Task(AnimMapTask(), true);
	}

	IEnumerator AnimMapTask ()
	{
		DisableAllPaths();
		VerifyAnimList();
		VerifyEnabledList();
		for (int i = 0; i < progressPaths.Length; i++) 
		{
			if(enabledPaths.Contains(i))
			{
				if(animPaths.Contains(i))
					yield return new WaitForSeconds(0.25f);
				DisableAllPaths();
				progressPaths[i].SetActive(true);
				disablePaths[i].SetActive(true);
			}
		}
	}

	void DisableAllPaths()
	{
		for (int i = 0; i < progressPaths.Length; i++) 
		{
			progressPaths[i].SetActive(false);
		}
		for (int i = 0; i < disablePaths.Length; i++) 
		{
			disablePaths[i].SetActive(false);
		}
	}

	void VerifyAnimList()
	{
		if(animPaths == null)
		{
			animPaths = new List<int>();
		}
	}

	void VerifyEnabledList()
	{
		if(enabledPaths == null)
		{
			enabledPaths = new List<int>();
		}
	}
}
