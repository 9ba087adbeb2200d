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
		string prefs = PlayerPrefs.Folder;
		EngineHost.Reset();
		if (System.IO.Directory.Exists(prefs)) System.IO.Directory.Delete(prefs, true);
	}

	/// <summary>A GameObject with the given components, made active, at a position.</summary>
	public static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		return go;
	}

	/// <summary>A GameObject with the given components under a parent, at a local position.</summary>
	public static GameObject Child(Component parent, string name, Vector3 localPosition = default, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>Child, under a GameObject.</summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default, params Type[] components)
	{
		return Child(parent.transform, name, localPosition, components);
	}

	/// <summary>The holder of the prefabs (inactive: what lies under it runs nothing and is found by nothing).</summary>
	static GameObject prefabs;

	/// <summary>An object kept out of the scene (under an inactive holder) for the game to Instantiate as an active copy, as with a prefab.</summary>
	public static GameObject Prefab(string name, params Type[] components)
	{
		if (!prefabs)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		GameObject go = new GameObject(name, components);
		go.transform.parent = prefabs.transform;
		return go;
	}

	/// <summary>Make, with a trigger box of the given size added after the components.</summary>
	public static GameObject Trigger(string name, Vector3 position, Vector3 size, params Type[] components)
	{
		GameObject go = Make(name, position, components);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	/// <summary>Asserts that no script threw, showing what did.</summary>
	protected static void AssertClean()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	/// <summary>Asserts that two points are within 0.01 of each other.</summary>
	protected static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}
}
