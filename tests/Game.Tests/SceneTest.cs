using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: an empty scene, clean PlayerPrefs and time at zero.</summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		EngineHost.Reset();
		Screen.width = 1024;
		Screen.height = 768;
		SaveLoadController.LoadGameData();
		// The game's statics, as a fresh start leaves them.
		foreach (MarketItemsType item in new System.Collections.Generic.List<MarketItemsType>(IAPManager.RingedItemsDB.Keys))
			IAPManager.RingedItemsDB[item] = 0;
		ScenesController.returnToLevelSelection = false;
		ScenesController.UnlockAllLevels = false;
		SelectionMenu.unlockAll = false;
		Unibiller.ResetForTest();
		FB.ResetForTest();
		AdColony.ResetForTest();
		UnityEngine.Advertisements.Advertisement.ResetForTest();
		GA_Design.Events.Clear();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
	}

	/// <summary>A GameObject with the given components, made active, at a position.</summary>
	protected static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		return go;
	}
}
