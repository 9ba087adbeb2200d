using UnityEngine; 

/// <summary>
/// Resource control front bar, indicator of current resource amount.
/// </summary>
public class ResourceFrontBar : GUI3DItem
{
	private GameController	gameController;

	public override void Awake()
	{
		base.Awake();
		
	
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	
	public void SetGameController(GameController gc)
	{
		gameController = gc;
	}
	
	public override void SetRelativeScreenData()
	{
		base.SetRelativeScreenData();
		// Lets the controller resize the resource bar whenever the screen layout is recomputed.
		if(gameController)
		{
			gameController.SetResourceBarSize();
		}
	}
}
