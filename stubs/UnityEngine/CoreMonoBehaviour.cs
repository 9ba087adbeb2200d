// Stand-in for UnityEngine's MonoBehaviour, coroutines and yield instructions, Time and Application.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame, Request, OtherCoroutine }

		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal float until;
		internal int frame;
		internal object waitingOn;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value, value != null, false) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, at = Time.time + time }); }
	}

	public static class Time
	{
		internal static float frameTime, frameDelta, fixedTime, levelLoadTime, unscaled, unscaledDelta;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
		public static float unscaledTime { get { return unscaled; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; internal set; }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		/// <summary>
		/// Time.Reset exists only in this stub: it puts the clock, time scale and frame count back
		/// to their starting values, which UnityEngine.Time offers no call for.
		/// </summary>
		internal static void Reset()
		{
			frameTime = frameDelta = fixedTime = levelLoadTime = unscaled = unscaledDelta = 0f;
			inFixedStep = false;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		internal static int level;
		internal static string levelName = "";

		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return levelName; } }
		/// <summary>Set by the host; the game checks it before going online.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= EngineHost.BuildList.Count) { Debug.LogError("Level " + index + " is not in the build list"); return; }
			Engine.pendingLevel = EngineHost.BuildList[index];
		}

		/// <summary>Records the address; the host reads EngineHost.OpenedURLs.</summary>
		public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
	}
}
