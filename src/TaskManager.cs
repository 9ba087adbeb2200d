using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the coroutines of Task objects on one host object, created on first use and kept across
/// scene loads, so a task outlives the component that started it.
/// </summary>
public class TaskManager : MonoBehaviour
{
	/// <summary>
	/// State of one task's coroutine: started, paused, stopped or finished.
	/// </summary>
	public class TaskState
	{
		public delegate void FinishedHandler(bool manual);

		// Fired once when the coroutine runs out (manual = false) or after Stop (manual = true).
		public event FinishedHandler Finished;

		private IEnumerator coroutine;
		private bool running;
		private bool paused;
		private bool stopped;
		private int generation;		//counts Starts, so a stopped run left waiting never steps a restarted one

		public TaskState(IEnumerator c)
		{
			coroutine = c;
		}

		public bool Running
		{
			get { return running; }
		}

		public bool Paused
		{
			get { return paused; }
		}

		public void Pause()
		{
			paused = true;
		}

		public void Unpause()
		{
			paused = false;
		}

		/// <summary>
		/// The coroutine's first step runs at once, inside this call; a coroutine that ends there
		/// raises Finished before Start returns (Task attaches its handler before calling Start).
		/// </summary>
		public void Start()
		{
			if (running)
			{
				return;
			}
			running = true;
			stopped = false;
			generation++;
			GetHost().StartCoroutine(CallWrapper(generation));
		}

		/// <summary>
		/// Running turns false at once; the coroutine takes no further step and Finished(true) is
		/// raised when the host next resumes it.
		/// </summary>
		public void Stop()
		{
			stopped = true;
			running = false;
		}

		// Steps the task's coroutine and hands each yielded value (null, WaitForSeconds, a nested
		// IEnumerator...) on to the engine, which waits on it before the next step.
		private IEnumerator CallWrapper(int run)
		{
			IEnumerator e = coroutine;
			while (running && run == generation)
			{
				if (paused)
				{
					yield return null;
				}
				else if (e != null && e.MoveNext())
				{
					yield return e.Current;
				}
				else
				{
					running = false;
				}
			}

			FinishedHandler handler = Finished;
			if (handler != null)
			{
				handler(stopped || run != generation);
			}
		}
	}

	private static TaskManager host;

	public static TaskState CreateTask(IEnumerator coroutine)
	{
		GetHost();
		return new TaskState(coroutine);
	}

	private static TaskManager GetHost()
	{
		if (host == null)
		{
			GameObject go = new GameObject("TaskManager");
			DontDestroyOnLoad(go);
			host = go.AddComponent<TaskManager>();
		}
		return host;
	}
}
