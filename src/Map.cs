using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map : MonoBehaviour {
	
	public MapTile[] tiles;			//array of tiles present on the level
	
	private int currentTile;		//data of current selected tile
	
	private Camera mainCamera;		//ref to scene camera
	private Vector3 camOffset;		//offset for the camera movement
	
	private float camSpeed = 0.01f;
	
	private Task moveCameraTask;
	private int moveEndTile;		//end tile of the running camera move
	
	/// <summary>
	/// All later camera targets are offset from the tile by the camera's gap to tile 0. With no
	/// tiles set, this returns early.
	/// </summary>
	void Awake(){
		mainCamera = Camera.main;
		
		if(tiles.Length == 0){
			Debug.Log("Warning: Map without assigned tiles");
			return;
		}
		
		//getting offset with main tile
		camOffset = tiles[0].transform.position - mainCamera.transform.position;
		
		//setting up parents
		for(int i = 0; i < tiles.Length; i++){
			tiles[i].SetMap(this);
			// TileId is set before the two Init calls because they stamp tileId onto the tile's
			// children.
			tiles[i].TileId = i;
			tiles[i].InitChildAllyFish();
			tiles[i].InitChildRings();
		}
	}
	
	void Start () {
		//deactivate other tiles, leave the current at first
		for(int i = 0; i < tiles.Length; i++){
			// Only tile 0 stays active, which matches currentTile starting at 0.
			if(i != 0) DeactivateTile(i);
		}
	}
	
	void Update () {
	}
	//---------------------------------------------------------------------------------------------------------
	
	//local map methods for management of tiles
	public void GoToNextTile(){
		// Moving past the last tile wraps around to tile 0.
		int nextTile = currentTile + 1;
		if(nextTile >= tiles.Length){
			nextTile = 0;
		}
		
		StartTileChangeRoutine(currentTile, nextTile);
	}
	
	public void GoToPrevTile(){
		int prevTile = currentTile - 1;
		if(prevTile < 0){
			prevTile = tiles.Length - 1;
		}
		
		StartTileChangeRoutine(currentTile, prevTile);
	}
	
	/// <summary>
	/// Any index below 0 goes to the last tile, and any index past the end goes to tile 0. For
	/// example, -5 goes to the last tile.
	/// </summary>
	public void GoToTile(int tileIndex){
		int selectedTile = tileIndex;
		if(selectedTile < 0){
			selectedTile = tiles.Length - 1;
		}else if(selectedTile >= tiles.Length){
			selectedTile = 0;
		}
		
		StartTileChangeRoutine(currentTile, selectedTile);
	}
	
	//controls movement of objects over certain tile (used by AllyFish)
	public void AddItemToTileHierarchy(MovableItem item, int tileId){
		tiles[tileId].AddItemToTile(item);
	}
	
	//---------------------------------------------------------------------------------------------------------
	
	//coroutine camera for lerping between tiles
	private void StartTileChangeRoutine(int startTile, int endTile){
		// A running move is stopped before a new one starts, and the end tile it activated goes off
		// unless a tile stays in use. currentTile only changes when a move finishes, so an
		// interrupted move leaves the old index in place.
		if(moveCameraTask != null && moveCameraTask.Running){
			moveCameraTask.Stop();
			if(moveEndTile != startTile && moveEndTile != endTile) DeactivateTile(moveEndTile);
		}
		
		moveEndTile = endTile;
		moveCameraTask = new Task(MoveCameraBetweenTiles(startTile, endTile), true);
	}
	
	
	//this method executes a lerp between two tiles movements
	private IEnumerator MoveCameraBetweenTiles(int startTile, int endTile){
		//pre-activate end tile
		ActivateTile(endTile);
		
		// The glide starts where the camera is, which is short of the start tile after an
		// interrupted move.
		Vector3 startPos = mainCamera.transform.position;
		Vector3 endPos = tiles[endTile].transform.position - camOffset;
		float lerpNumber = 0;
		
		while(lerpNumber < 1){
			// The lerp advances per frame, not per second. At 0.01 a glide takes 100 frames.
			lerpNumber += camSpeed;
			if(lerpNumber > 1) lerpNumber = 1;
			
			//change position of camera
			mainCamera.transform.position = Vector3.Lerp(startPos, endPos, lerpNumber);
			
			yield return null;
		}
		
		//deactivate 'first' tile because there is not used anymore
		DeactivateTile(startTile);
		
		//change current index of tile
		currentTile = endTile;
		
		yield break;
	}
	
	
	private IEnumerator MoveCameraToTile(int endTile){
		//pre-activate end tile
		ActivateTile(endTile);
		
		Vector3 endPos = tiles[endTile].transform.position - camOffset;
		float lerpNumber = 0;
		
		while(lerpNumber < 1){
			lerpNumber += camSpeed;
			if(lerpNumber > 1) lerpNumber = 1;
			
			//change position of camera
			mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, endPos, lerpNumber);
			
			yield return null;
		}
		
		//deactivate 'first' tile because there is not used anymore
		DeactivateTile(currentTile);
		
		//change current index of tile
		currentTile = endTile;
		
		yield break;
	}
	
	//called to activate and deactivate each map tile
	private void ActivateTile(int tileIndex){
		tiles[tileIndex].Activate();
	}
	private void DeactivateTile(int tileIndex){
		tiles[tileIndex].Deactivate();
	}
}
