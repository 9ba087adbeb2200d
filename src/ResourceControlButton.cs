/*
 * A tap toggles the game's pause state through the GameController passed to SetGameController;
 * until one is set, taps do nothing.
 */
using UnityEngine; 

/// <summary>
/// Button to display ResourceControl.
/// </summary>
public class ResourceControlButton: GUI3DItem
{
	private GameController	gameController;

	public override void Awake()
	{
		base.Awake();
		
		
	}
	
	public override void Start()
	{
		base.Start();
		
		SetInputClickListener(new GUI3DItem.GUI3DItemEventListener(this.ResourceControl));
	}
	
	
	public void SetGameController(GameController gc)
	{
		gameController = gc;
	}

	void ResourceControl(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
	{
		if(gameController)
		{
			gameController.ChangePauseState();
		}
	}
}
