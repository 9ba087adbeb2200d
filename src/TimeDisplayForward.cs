using UnityEngine;
using System.Collections;

/// <summary>
/// Used to display elapsed time on HUD.
/// </summary>
public class TimeDisplayForward : TimeDisplay
{
	/// <summary>
	/// Update text every 1 sec.
	/// </summary>
	protected override IEnumerator TimeUpdate()
	{
		while(true)
		{
			if(textDisplay)
			{
				lastDisplayedTime = Time.timeSinceLevelLoad;
				elapsedTime = Time.timeSinceLevelLoad;
				// A maxTime of zero or less means no cap and the clock counts up without limit.
				if(maxTime>0 && lastDisplayedTime > maxTime)
				{
					lastDisplayedTime = maxTime;
					maxTimeReached = true;
				}
				textDisplay.text = SupportMethods.FloatTimeToMinsSecs(lastDisplayedTime);
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
}
