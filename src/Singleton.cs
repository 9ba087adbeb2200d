using UnityEngine;

/// <summary>
/// Base for components reached through a static Instance: the one whose Awake ran last, else the
/// first found in the scene (null when there is none; nothing is created).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		instance = this as T;
	}
}
