using UnityEngine;
using System.Collections;

/// <summary>
/// Used to display remaining time on HUD.
/// </summary>
public class TimeDisplay : MonoBehaviour 
{
	/// <summary>
	/// GUI text to be changed to proper time.
	/// </summary>
	protected GUI3DText		textDisplay;
	/// <summary>
	/// Task which handle time.
	/// </summary>
	protected Task			timeTask;
	
	protected float			lastDisplayedTime;
	protected float			elapsedTime;
	protected float			maxTime;
	protected bool			maxTimeReached;

	public bool				timerIsFreezed;
	
	/// <summary>
	/// Initialize.
	/// </summary>
	private void Start()
	{
		// The text is looked up in Start, so a GUI3DText added later is not seen.
		textDisplay = GetComponent<GUI3DText>();
		timeTask = new Task(TimeUpdate());
	}

	private void Update()
	{

	}

	public float GetLastDisplayedTime()
	{
		return lastDisplayedTime;
	}

	public float GetElapsedTime()
	{
		return elapsedTime;
	}

	public void SetMaxTime(float mt)
	{
		maxTime = mt;
	}

	public bool IsMaxTimeReached()
	{
		return maxTimeReached;
	}

	/// <summary>
	/// Pauses the time task.
	/// </summary>
	protected void PauseTimeTask()
	{
		if(timeTask!=null && timeTask.Running)
		{
			timeTask.Pause();
		}
	}

	/// <summary>
	/// Resumes time task.
	/// </summary>
	protected void ResumeTimeTask()
	{
		if(timeTask!=null && timeTask.Paused)
		{
			timeTask.Unpause();
		}
	}

	/// <summary>
	/// Update text every 1 sec.
	/// </summary>
	protected virtual IEnumerator TimeUpdate()
	{
		while(true)
		{
			if(textDisplay)
			{
				// Time since level load, so restarting the scene resets the clock.
				lastDisplayedTime = Time.timeSinceLevelLoad;
				elapsedTime = Time.timeSinceLevelLoad;
				textDisplay.text = SupportMethods.FloatTimeToMinsSecs(lastDisplayedTime);
			}
			// The text updates once a second, so it lags by up to one second.
			yield return new WaitForSeconds(1.0f);
		}
	}
}
