using UnityEngine;
using System.Collections;

// The Task class allows us to use a coroutine as a
// self-contained object. It wraps up all the things we
// need to do when starting, stopping and pausing
// coroutines, and performs them just as if we were
// using StartCoroutine(), StopCoroutine() etc, but
// within the Task class, rather than our code.
// It also offers an event model to comminucate with
// our code - we are signalled when the coroutine exits.
public class Task
{
    // Fired when the coroutine is finished, either when
    // it runs out of things to yield, or if it is stopped
    // with Stop()
    public delegate void FinishedHandler(bool manual);

    // The fired event handler for the above
    public event FinishedHandler Finished;

    // The internal state object that runs the coroutine
    TaskManager.TaskState task;


	/// <summary>
	/// This form starts the coroutine immediately; use the two-argument form to defer it.
	/// </summary>
	public Task(IEnumerator c)
	{
		CommonInit(c, true);
	}

    /// <summary>
    /// With autoStart false nothing runs until Start is called.
    /// </summary>
    public Task(IEnumerator c, bool autoStart)
    {
		CommonInit(c, autoStart);
    }
    
	void CommonInit(IEnumerator c, bool autoStart)
	{
		// Create the internal state managemnet object
        task = TaskManager.CreateTask(c);

		// Register our event handler with the
		// internal state object, then later
		// we'll be signalled when the coroutine finishes
        task.Finished += TaskFinished;

        // The handler is attached above before Start runs, so a finish signalled during Start
        // still reaches Finished subscribers.
        if (autoStart)
            Start();
	}

    // Pass through the calls to manage the coroutine to the internal
    // state management object
    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

	// Is the coroutine currently running?
    public bool Running
    {
        // State is read from the shared TaskState each time, not cached in this wrapper.
        get { return task.Running; }
    }

	// Is the coroutine currently paused?
    public bool Paused
    {
        get { return task.Paused; }
    }

    // Callback from the internal state management
    // tells us the coroutine has ended, pass it on
    // as a TaskFinished event
    void TaskFinished(bool manual)
    {
        // Take a copy, so the handler can't change
        // between the null-check and the emit
        FinishedHandler handler = Finished;

        // do we have any event handlers?
        if (handler != null)
        {
            // Emit the event
            handler(manual);
        }
    }
}
