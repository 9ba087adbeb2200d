/*
 * Holds a rows-by-columns walkable grid stored as a flat row-major bool array. At Awake it builds
 * a neighbour graph of the active cells, and it answers random-walk queries over that graph in
 * world space. Each active cell becomes a GridCell that lists its active four-way neighbours.
 * cellsList keeps one entry per grid slot, null for inactive cells, so the index row * columns +
 * col stays valid. Cell positions come from initPos and cellSize, which are computed only in
 * OnDrawGizmos and are serialized, so at runtime positions use the values saved from the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapGrid : MonoBehaviour {

	public int rows = 1;
	public int columns = 1;
	public float width = 100;
	public float height = 100;
	public bool showGizmo = true;
	public bool showConnections = true;

	/// <summary>
	/// Cell (i, j) is stored at index i * columns + j, so the array needs at least rows * columns
	/// entries.
	/// </summary>
	public bool[] cells;

	//Cells
	private List<GridCell> cellsList;
	private List<GridCell> activeCells;

	
	[SerializeField]
	private Vector3 initPos;
	[SerializeField]
	private Vector3 cellSize;

	void OnDrawGizmos() {
		if(!showGizmo || (cells == null))
			return;
		
		// Cell (0,0) sits at the +x/+y corner, and indices grow toward -x and -y. For example,
		// with width 100 and 4 columns, cellSize.x is 25, initPos.x is position.x + 37.5, and
		// column 3 lands at position.x - 37.5.
		cellSize = new Vector3(width/this.columns, height/this.rows, 1.0f);
		initPos = new Vector3( (transform.position.x+(width/2.0f)) - (cellSize.x/2.0f),
		                      (transform.position.y+(height/2.0f)) - (cellSize.y/2.0f),
		                      transform.position.z);
		
		for(int i=0; i<this.rows; ++i) {
			for(int j=0; j<this.columns; ++j) {
				Color tempColor = (cells[i*columns+j] ? Color.green : Color.red);
				
				tempColor.a = 0.2f;
				Gizmos.color = tempColor;
				Vector3 tempPos = GetCellPos(i, j);
				Gizmos.DrawCube(tempPos, cellSize);
				
				tempColor.a = 1.0f;
				float minSize = Mathf.Min(cellSize.x, cellSize.y);
				Gizmos.DrawWireSphere(tempPos, minSize/2.0f);

				if(showConnections) {
					if(IsCellActive(i,j))
						DrawGizmoConnectionsForCell(i, j);
				}
			}
		}
		
	}

	// Use this for initialization
	void Awake () {
		cellsList = new List<GridCell>();
		activeCells = new List<GridCell>();

		for(int i=0; i<this.rows; ++i) {
			for(int j=0; j<this.columns; ++j) {
				GridCell tempCell = null;
				if(cells[i * columns + j]) {
					tempCell = new GridCell(i, j);
					
					if((i-1 >= 0) && IsCellActive(i-1, j)) {
						tempCell.AddNeighborCell(i-1, j);
					}
					if((i+1 < rows) && IsCellActive(i+1, j)) {
						tempCell.AddNeighborCell(i+1, j);
					}
					if((j-1 >= 0) && IsCellActive(i, j-1)) {
						tempCell.AddNeighborCell(i, j-1);
					}
					if((j+1 < columns) && IsCellActive(i, j+1)) {
						tempCell.AddNeighborCell(i, j+1);
					}

					// An active cell with no active neighbours would be a dead end for the walk,
					// so it is switched off in cells and stored as null. No other cell can list
					// it, because neighbour links are symmetric.
					if(tempCell.GetTotalActiveNeighbors() > 0) {
						activeCells.Add(tempCell);
					} else {
						Debug.Log("Warning: Active cell on grid without neigbors, deactivating it...");
						cells[i*columns+j] = false;
						tempCell = null;
					}

					
				} 
				cellsList.Add(tempCell);
			}
		}
		
	}
	
	void Start () {
	
	}

	void Update() {

	}

	public int GetRandomRow() {
		return UnityEngine.Random.Range(0, rows);
	}

	public int GetRandomCol() {
		return UnityEngine.Random.Range(0, columns);
	}

	public GridCell GetRandomActiveCell() {
		GridCell cell = null;
		int randomIndex;
		if(activeCells.Count > 0) {
			randomIndex = UnityEngine.Random.Range(0, activeCells.Count);
			cell = activeCells[randomIndex];
		}
		return cell;
	}

	public GridCell GetRandomNeighborForCell(GridCell current) {
		GridCell randomNeighbor = null;
		
		// This needs current to have at least one neighbour, which holds for every cell taken from
		// activeCells. The returned row and column index cellsList directly.
		Vector2 neighborIndexes = current.GetRandomActiveNeighborIndexes();
		int newRow = (int)neighborIndexes.x;
		int newCol = (int)neighborIndexes.y;
		randomNeighbor = cellsList[newRow * columns + newCol];

		return randomNeighbor;
	}

	public GridCell GetProbNeighborForCell(GridCell current, GridCell last, float prob) {
		GridCell neighbor = null;
		
		Vector2 neighborIndexes = current.GetProbActiveNeighborIndexes(last, prob);
		int newRow = (int)neighborIndexes.x;
		int newCol = (int)neighborIndexes.y;
		neighbor = cellsList[newRow * columns + newCol];
		
		return neighbor;
	}

	public Vector3 GetCellPos(int i, int j) {
		Vector3 pos = new Vector3( initPos.x - j * cellSize.x,
		                          initPos.y - i * cellSize.y,
		                          initPos.z);
		return pos;
	}

	public bool IsCellActive(int i, int j) {
		return cells[i*columns+j];
	}

	public bool IsPointInsideCell(Vector3 point, int i, int j) {
		Vector3 cellPos = GetCellPos(i, j);
		// A point is accepted if it lies within one full cell size of the cell centre on each
		// axis, so the tested box is twice the cell and overlaps its neighbours.
		if( (Mathf.Abs(cellPos.x-point.x) <= cellSize.x) &&
		    (Mathf.Abs(cellPos.y-point.y) <= cellSize.y) &&
		    (Mathf.Abs(cellPos.z-point.z) <= cellSize.z))
		{
			return true;
		}
		
		return false;
	}

	public Vector3 GetRandomPointInsideCell(int i, int j) {
		Vector3 cellPos = GetCellPos(i, j);

		// Each axis is offset by up to one cell size in the direction given by RandomSign, which
		// matches the range IsPointInsideCell accepts. z is set to 0, not to the grid's z.
		Vector3 result = new Vector3(cellPos.x + SupportMethods.RandomSign() * UnityEngine.Random.value * cellSize.x,
		                             cellPos.y + SupportMethods.RandomSign() * UnityEngine.Random.value * cellSize.y,
		                             0.0f);

		return result;
	}


	private void DrawGizmoConnectionsForCell(int i, int j) {
		Gizmos.color = Color.blue;
		if((i-1 >= 0) && IsCellActive(i-1, j)) {
			Gizmos.DrawLine(GetCellPos(i, j), GetCellPos(i-1, j));
		}
		if((i+1 < rows) && IsCellActive(i+1, j)) {
			Gizmos.DrawLine(GetCellPos(i, j), GetCellPos(i+1, j));
		}
		if((j-1 >= 0) && IsCellActive(i, j-1)) {
			Gizmos.DrawLine(GetCellPos(i, j), GetCellPos(i, j-1));
		}
		if((j+1 < columns) && IsCellActive(i, j+1)) {
			Gizmos.DrawLine(GetCellPos(i, j), GetCellPos(i, j+1));
		}
	}

	public class GridCell {
		public int row = -1;
		public int col = -1;

		/// <summary>
		/// Neighbour coordinates are stored with the row in x and the column in y.
		/// </summary>
		List<Vector2> nextActiveCells;

		public GridCell(int i, int j) {
			row = i;
			col = j;
			nextActiveCells = new List<Vector2>();
		}

		public int GetTotalActiveNeighbors() {
			return nextActiveCells.Count;
		}

		public void AddNeighborCell(int i, int j) {
			nextActiveCells.Add(new Vector2(i, j));
		}

		public Vector2 GetRandomActiveNeighborIndexes() {
			Vector2 index = new Vector2(-1, -1);
			int randomIndex;

			if(nextActiveCells.Count > 0) {
				randomIndex = UnityEngine.Random.Range(0, nextActiveCells.Count);
				index = nextActiveCells[randomIndex];
			}
			return index;
		}
		
		/// <summary>
		/// When probNeigh is null the choice is uniform. Otherwise the walk returns to probNeigh
		/// with probability prob, or whenever this cell has exactly one neighbour, and in all other
		/// cases it picks uniformly among the other neighbours. For example, with prob 0.2 and
		/// three neighbours including probNeigh, it goes back about 20% of the time and takes each
		/// other neighbour about 40% of the time.
		/// </summary>
		public Vector2 GetProbActiveNeighborIndexes(GridCell probNeigh, float prob) {
			if(probNeigh == null)
				return this.GetRandomActiveNeighborIndexes();

			prob = Mathf.Clamp01(prob);
			float random = UnityEngine.Random.value;
			if(random <= prob || nextActiveCells.Count==1) {
				return new Vector2(probNeigh.row, probNeigh.col);
			} else {
				//Get earch cell which isnt equal to probNeigh
				List<Vector2> cellsToUse = new List<Vector2>();
				foreach(Vector2 cellIndex in nextActiveCells) {
					if(cellIndex.x != probNeigh.row || cellIndex.y != probNeigh.col) {
						cellsToUse.Add(cellIndex);
					}
				}
				
				Vector2 index = new Vector2(-1, -1);
				int randomIndex;
				
				if(cellsToUse.Count > 0) {
					randomIndex = UnityEngine.Random.Range(0, cellsToUse.Count);
					index = cellsToUse[randomIndex];
				}
				return index;
			}

		}



	}
}
