/*
 * When touched, moves each ring that the StackChecker reports onto the linked fish and tile, then
 * makes that tile the main one.
 */
using UnityEngine;

public class CartographerFish : AllyFish
{

	public MapTile nextTile = null;
	public CartographerFish nextFish = null;

	private StackChecker stackChecker = null;

	public override void Awake ()
	{
		base.Awake ();
		stackChecker = GetComponentInChildren<StackChecker> ();
		if (!stackChecker) {
				Debug.Log ("Warning: Cartographer Fish without StackChecker");
		}
	
		if (!nextFish) {
				Debug.Log ("Warning: Cartographer Fish without connection to other fish");
		}
	}

	public override void DoAction ()
	{
		base.DoAction ();

		foreach (Ring ring in stackChecker.GetStackedRings()) {
				ring.DoChangeTileActions ();

				// Parenting the ring to this fish first makes its local pose relative to this
				// fish, so copying that pose under nextFish puts the ring in the same spot there.
				ring.transform.parent = transform;

				Vector3 pos = ring.transform.localPosition;
				Quaternion rot = ring.transform.localRotation;

				ring.transform.parent = nextFish.transform;
				ring.transform.localPosition = pos;
				ring.transform.localRotation = rot;
				nextTile.MoveRingToTile (ring);
		}

		stackChecker.ClearStackedRings ();
		nextTile.SetAsMainTile ();
	}
}
