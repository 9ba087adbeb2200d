/*
 * Pressing Space builds 25 randomized level-result event strings, passes them to
 * GA.API.Design.NewEvent, then logs the count.
 */
using UnityEngine;

public class GA_Tests : MonoBehaviour
{
	public GA_Tests()
	{
	}

	private void Start()
	{

	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			for (int i = 0; i < 25; i++)
			{
				float rnd = UnityEngine.Random.value;
				string endResult;
				// These thresholds split outcomes about 33% WIN, 33% FAIL and 34% REPEAT.
				if (rnd < 0.33f)
				{
					endResult = "WIN";
				}
				else if (rnd < 0.66f)
				{
					endResult = "FAIL";
				}
				else
				{
					endResult = "REPEAT";
				}

				string prevCompletedString = UnityEngine.Random.value < 0.5f ? "PRE" : "POST";
				if (endResult == "WIN")
				{
					// Integer Range excludes its maximum, so the level is 1 or 2, the last field
					// is 1 to 3 and the value is 1 to 359. An example is
					// "Level2:EndResult:PRE:WIN:3" with 120.
					GA.API.Design.NewEvent("Level" + UnityEngine.Random.Range(1, 3) + ":EndResult:" + prevCompletedString + ":" + endResult + ":" + UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(1, 360));
				}
				else
				{
					GA.API.Design.NewEvent("Level" + UnityEngine.Random.Range(1, 3) + ":EndResult:" + prevCompletedString + ":" + endResult);
				}
			}
			Debug.Log("+25");
		}
	}
}
