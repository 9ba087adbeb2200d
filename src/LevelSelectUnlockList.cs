/*
 * Holds an unlock panel's references; MarkObjective shows or hides the given objective's done
 * mark.
 */
using UnityEngine;

public class LevelSelectUnlockList : MonoBehaviour
{
	public LevelSelectMenu parentMenu;
	public GUI3DText starsNumber;
	public LevelSelectUnlockObjective objectiveArea;
	public LevelSelectUnlockObjective objectiveStars;

	public void MarkObjective(LevelSelectUnlockObjective objective, bool done)
	{
		objective.MarkAsDone(done);
	}
}
