using UnityEngine;

/// <summary>
/// Demo animation of a help or market card; ResetAnim plays it again from the start each time the
/// card is shown.
/// </summary>
public class GUIAnimItemControl : MonoBehaviour
{
	public void ResetAnim()
	{
		Animation[] anims = GetComponentsInChildren<Animation>();
		for (int i = 0; i < anims.Length; i++)
		{
			// Stop rewinds every state, so Play starts the default clip from its first frame.
			anims[i].Stop();
			anims[i].Play();
		}
	}
}
