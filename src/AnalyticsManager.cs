/*
 * Sends GameAnalytics design events for level outcomes, building a colon-separated event id from
 * the level's display name, the outcome, and whether the level was completed before.
 */
using UnityEngine;

public static class AnalyticsManager {

	public static void RegisterWin(int levelNumber, bool prevCompleted, int numberOfStars, float totalTime)
	{
		string levelName = "Level" + ScenesController.GetLevelDisplayName(levelNumber);
		string prevCompletedString = prevCompleted ? "POST" : "PRE";
		string numberOfStarsString = numberOfStars.ToString() + "STAR";
		// For example, display name 3, not completed before and 2 stars gives
		// Level3:EndResult:WIN:PRE:2STAR, with totalTime as the event value.
		GA.API.Design.NewEvent(levelName + ":" + "EndResult" + ":" + "WIN" + ":" + prevCompletedString + ":" + numberOfStarsString, totalTime);
	}

	public static void RegisterFail(int levelNumber, bool prevCompleted, int numberOfStars)									
	{
		string levelName = "Level" + ScenesController.GetLevelDisplayName(levelNumber);
		string prevCompletedString = prevCompleted ? "POST" : "PRE";
		string numberOfStarsString = numberOfStars.ToString() + "STAR";
  		// FAIL and REPEAT event ids end at PRE or POST and carry no value.
  		GA.API.Design.NewEvent(levelName + ":" + "EndResult" + ":" + "FAIL" + ":" + prevCompletedString);
	}

	public static void RegisterRepeat(int levelNumber, bool prevCompleted, int numberOfStars)
	{
		string levelName = "Level" + ScenesController.GetLevelDisplayName(levelNumber);
		string prevCompletedString = prevCompleted ? "POST" : "PRE";
		string numberOfStarsString = numberOfStars.ToString() + "STAR";
		GA.API.Design.NewEvent(levelName + ":" + "EndResult" + ":" + "REPEAT" + ":" + prevCompletedString);
	}
}
