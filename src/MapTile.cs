using UnityEngine;

public class MapTile : MonoBehaviour {
	
	public GameObject itemsContainer;		//empty parent for items into tile
	public GameObject allyContainer;		//ally container object
	
	private Map map;					//main map content, called for tile change
	
	private int tileId = -1;		//map index tile position
	
	/// <summary>
	/// Tiles start out counted as active, so the first Deactivate in Map.Start goes through.
	/// </summary>
	private bool isActive = true;
	
	
	//---------------------------------------------------------------------------------------------------------
	
	void Start () {
	}
	
	void Update () {
	
	}

	//---------------------------------------------------------------------------------------------------------
	
	public int TileId {
		get {
			return tileId;
		}
		set {
			tileId = value;
		}
	}

	//---------------------------------------------------------------------------------------------------------
	
	public void SetMap(Map parentMap){
		map = parentMap;
	}
	
	//controls movement of objects over certain tile (used by AllyFish)
	public void AddItemToTile(MovableItem item){
		// The item is reparented under this tile's items container, so it is switched on and off
		// with the tile.
		item.transform.parent = itemsContainer.transform;
	}
	
	//assigns the tile index to all child elements (called once on startup)
	public void InitChildAllyFish(){
		AllyFish[] allies = allyContainer.GetComponentsInChildren<AllyFish>();
		foreach(AllyFish ally in allies){
			ally.CurrentMapTile = tileId;
		}
	}
	
	//redudant procedure to keep track of rings bounded to tiles
	public void InitChildRings(){
		Ring[] rings = itemsContainer.GetComponentsInChildren<Ring>();
		foreach(Ring ring in rings){
			MoveRingToTile(ring);
		}
	}
	
	//controls movements of items from one tile to another
	public void MoveRingToTile(Ring ring){
		AddItemToTile(ring);
		ring.CurrentMapTile = tileId;
	}
	
	//called when map interface call to an secondary tile selected
	public void SetAsMainTile(){
		// Moving to this tile goes through Map, which owns the camera glide and the tile
		// bookkeeping.
		map.GoToTile(tileId);
	}

	//---------------------------------------------------------------------------------------------------------
	
	public void Activate(){
		//avoid multi activation
		if(isActive) return;
		
		isActive = true;
		
		// Children are reset after the object is enabled. Items already active only have their
		// secondary behaviours disabled, and inactive ones have their behaviour disabled.
		gameObject.SetActive(true);
		
		//reset the behaviours of the tile's children
		MovableItem[] childObjects = itemsContainer.GetComponentsInChildren<MovableItem>();
		foreach(MovableItem obj in childObjects){
			if(obj.IsActive()){
				obj.DisableSecondaryBehaviors();
			}else{
				obj.DisableBehavior();
			}
		}
	}
	
	public void Deactivate(){
		//avoid multi activation
		if(!isActive) return;
		
		// The flag makes a repeated Deactivate a no-op.
		isActive = false;
		
		//desactive tile objects, don't transform scale cause rigid body still alive
		gameObject.SetActive(false);
	}
}
