using UnityEngine; 

/// <summary>
/// Responsible for restarting level.
/// </summary>
public class RestartButton3D : GUI3DItem
{
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.RestartLevel));
	}
	
	
	/// <summary>
	/// Handle a touch on restart button event.
	/// </summary>
	/// <param name="item">restart button</param>
	/// <param name="touch">Touch data</param>
	/// <param name="touch3D">Same as above but with 3d data.</param>
	private void RestartLevel(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{	
		// Reloads the current scene, discarding all level state with no analytics call.
		Application.LoadLevel(Application.loadedLevel);
	}
}
