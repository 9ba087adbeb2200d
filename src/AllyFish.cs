using UnityEngine;

/// <summary>
/// Base class for the Ally fishes
/// </summary>
public class AllyFish : Touchable
{
	/// <summary>
	/// -1 means no tile has been assigned yet.
	/// </summary>
	protected int currentMapTile = -1; // Current tile where the fish is

	public override void Awake ()
	{
		base.Awake ();
	}

	public override void Start ()
	{
		base.Start ();
	}

	public override void HandleStaticTouch (TouchData touch)
	{
		base.HandleStaticTouch (touch);
		// The base touch handling runs before the fish acts.
		DoAction();
	}

	/// <summary>
	/// Actions to be done when the fish is clicked
	/// </summary>
	public virtual void DoAction(){
	}

	/// <summary>
	/// The current index of the map tile the fish is currently on
	/// </summary>
	public int CurrentMapTile{
		get{
			return currentMapTile;
		}
		set{
			currentMapTile = value;
		}
	}
}
