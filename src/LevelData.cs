/// <summary>
/// One level's result: its zero-based index, the completion time in seconds, whether it was
/// completed and whether it was won with the time freezer (worth three stars).
/// </summary>
[System.Serializable]
public class LevelData
{
	public int number;
	public float time;
	public bool complete;
	public bool frozen;
	public int score;
	
	public LevelData(int number)
	{
		this.number = number;
	}
	
	/// <summary>
	/// Merges a newer result, keeping only improvements: a completion lowers the time (the first
	/// completion sets it, since an incomplete level has no time yet), complete is never lost and
	/// frozen, once earned, is kept.
	/// </summary>
	public void CopyDataWithConstraints(LevelData newer)
	{
		if (newer.complete && (!complete || newer.time < time))
		{
			time = newer.time;
		}
		complete = complete || newer.complete;
		frozen = frozen || newer.frozen;
	}
}
