/*
 * Counts down from maxTime once per second, showing maxTime minus the seconds since level load and
 * stopping at zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Used to display remaining time on HUD.
/// </summary>
public class TimeDisplayBackward : TimeDisplay 
{
	private void Awake()
	{
	}

	/// <summary>
	/// Update text every 1 sec.
	/// </summary>
	protected override IEnumerator TimeUpdate()
	{
		// The first value is shown at once, before the freeze check and without the clamp at zero.
		if(textDisplay)
		{
			lastDisplayedTime = maxTime - SupportMethods.FloorToIntTime(Time.timeSinceLevelLoad);
			textDisplay.text = SupportMethods.FloatTimeToMinsSecs(lastDisplayedTime);
		}

		while(true)
		{
			// Freezing only skips updates; the next value still comes from time since level load.
			if(timerIsFreezed)
			{
				yield return new WaitForSeconds(1.0f);
				continue;
			}

			if(textDisplay)
			{
				lastDisplayedTime = maxTime - SupportMethods.FloorToIntTime(Time.timeSinceLevelLoad);
				elapsedTime = Time.timeSinceLevelLoad;
				if(lastDisplayedTime < 0)
				{
					lastDisplayedTime = 0;
					maxTimeReached = true;
				}
				textDisplay.text = SupportMethods.FloatTimeToMinsSecs(lastDisplayedTime);
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
}
