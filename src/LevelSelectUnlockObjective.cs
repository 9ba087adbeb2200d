/*
 * Shows the objective's done mark when done is true, and hides it otherwise.
 */
using UnityEngine;

public class LevelSelectUnlockObjective : MonoBehaviour
{
	public GameObject doneMark;

	public void MarkAsDone(bool done)
	{
		doneMark.SetActive(done);
	}
}
