using UnityEngine;

/// <summary>
/// This script should be attached to the Grid prefab as well as required prefabs
/// </summary>
public class GridManager : MonoBehaviour
{
	public  // Array for storing our mesh vertex data
		Vector3[] vertices;
	public // Array for storing our mesh UV data
		Vector2[] uv;
	public // Array for storing our mesh triangle data
		int[] triangles;
	public // Used for visualising enemy paths
		GameObject enemyPathHex;
	public // Used for highlighting turret placement hexes
		GameObject turretHex;

	public int gridWidthInHexes = 10;
	public int gridHeightInHexes = 10;
	private float hexWidth;
	private float hexHeight;
	public Vector3 initPos;
	public Vector3 worldCoord;

	public AstarPath AstarController; // node graph - navmesh 
	public LevelMaster LevelMaster;

	public GameObject enemyPathGrid;
	public GameObject turretHexGrid;

	private StaticVarsScript staticStates;
	GameObject tmpObj;
	public object enemyPathGridsCoords;
	public object turretGridsCoords;

	public virtual void Start () {
		if (GameObject.Find("StaticVars")){
			// StaticVars supplies the grid layouts per level.
			staticStates = (StaticVarsScript) GameObject.Find("StaticVars").GetComponent(typeof(StaticVarsScript));
		} else { //if not found (scene launched without using Boot scene) - dummy GameObject with dummy states assigned 
			tmpObj = new GameObject("tmp");
			tmpObj.AddComponent(typeof(StaticVarsScript));
			staticStates = (StaticVarsScript) tmpObj.GetComponent(typeof(StaticVarsScript));
		}

		// The build index minus 1 selects the layout, so the scene at build index 1 uses entry 0.
		// A scene at index 0 would index -1.
		enemyPathGridsCoords = staticStates.enemyPathGrids[ UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 1 ];
		turretGridsCoords = staticStates.turretGrids[ UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 1 ];

		// Sizes must be set before the grids are created, because every world coordinate is
		// derived from hexWidth and hexHeight.
		setSizes();
		createGrid(enemyPathGrid);
		createGrid(turretHexGrid);
		UpdatePath();
		// The turret grid is built and then hidden. Its hexes stay as children of turretHexGrid.
		turretHexGrid.SetActive(false);
	}

	public virtual void setSizes () {
		// Both grids use the enemy path hex's size for spacing.
		hexWidth = enemyPathHex.GetComponent<Renderer>().bounds.size.x;
		hexHeight = enemyPathHex.GetComponent<Renderer>().bounds.size.z;
	}
	
	public virtual void calcInitPos () {
		// Centres the grid. With 10×10 hexes of size 1, the result is x = -5 + 0.5 = -4.5 and z =
		// 10 * 0.75 / 2 - 0.5 = 3.25. Rows are 0.75 of a hex height apart so that rows interlock.
		initPos = new Vector3(-hexWidth * gridWidthInHexes / 2f + hexWidth / 2, 0, gridHeightInHexes * hexHeight * 0.75f / 2f - hexHeight / 2);
	}

	/// <summary>
	/// Calculates the world coordinate
	/// </summary>
	/// <param name='gridPos'>
	/// Grid position, type Vector2
	/// </param>
	public virtual void calcWorldCoord (Vector2 gridPos) {
		calcInitPos();
		float offset = 0;

		//correct the offset when y is odd
		if (gridPos.y % 2 != 0) { //.y position i.e. row is odd
			// Odd rows shift right by half a hex, so a hex of width 2 in row 1 moves by 1.
			offset = hexWidth / 2; //offset by half width
		}

		//x world coordinate is initial position (from calcInitPos) 
		//+ offset + half of width (to account for hexagon real size)
		float x = initPos.x + offset + gridPos.x * hexWidth;

		//camera has flipped Z, so have to minus instead of plus
		float z = initPos.z - gridPos.y * hexHeight * 0.75f;
		worldCoord = new Vector3(x, 0, z);
	}

	/// <summary>
	/// Creates hexagonal grid in space
	/// </summary>
	/// <param name="grid">The grid to fill: enemyPathGrid or turretHexGrid</param>
	public virtual void createGrid (object grid) {
		//initiate variables
		GameObject gridCategory = (GameObject)grid; //first gridSection will always be enemyPath for start
		GameObject hex = null;
		int[][] gridDesign = {new int[2]};		
		float gridVerticalOffset = default(float);
		// Compared by reference against the two grid objects.
		if (grid == enemyPathGrid) {
			gridDesign = (int[][])enemyPathGridsCoords;
			hex = enemyPathHex;
			// Enemy path hexes sit half a unit below the turret hexes.
			gridVerticalOffset = -0.5f;
		} else if (grid == turretHexGrid) {
			gridDesign = (int[][])turretGridsCoords;
			hex = turretHex;
			gridVerticalOffset = 0;
		} else {
			UnityEngine.Debug.Log ("Error creating grid : grid type not defined");
		}

		//create grid using hex variable for hexagon prefab
		for (int i = 0; i < gridDesign.Length; i++) { //for every grid which needs to be created
			for (int x = 0; x < gridWidthInHexes; x++) {
				if (x == gridDesign[i][0]) {
					for (float y = 0; y < gridHeightInHexes; y++) {
						if (y == gridDesign[i][1]) {
							GameObject hexagonInstance = GameObject.Instantiate(hex);
							
							// Named "column-row", e.g. "3-5".
							hexagonInstance.gameObject.name = x + "-" + y; //set hexagon game object to its grid position
							Vector2 gridPos = new Vector2(x, y);
							
							calcWorldCoord(gridPos); //to set hexagon prefab to where it has to be in the world (in global space)
							hexagonInstance.transform.position = worldCoord; //hexagonInstance knows where it has to be in global space
							
							//set height, i.e. global y coordinate
							hexagonInstance.transform.position = new Vector3(
								hexagonInstance.transform.position.x, //x stays where it was
								gridVerticalOffset, //y becomes -0.5 for visualising enemyPath
								hexagonInstance.transform.position.z //z stays where it was
								);
							
							hexagonInstance.transform.parent = gridCategory.transform; //the hexagon becomes a child of the grid object
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates enemy paths (with building new turrets)
	/// </summary>
	public virtual void UpdatePath () {
		// The graph is rescanned first, so the new paths account for newly built turrets.
		AstarController.Scan(); //new path
		
		// Every object tagged "Enemy" is expected to carry Enemy_FloatingUnit.
		GameObject[] enemyGroup = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0, len = enemyGroup.Length; i < len; i++) {
			Debug.Log(enemyGroup[i]+" Updated path");
			((Enemy_FloatingUnit)enemyGroup[i].GetComponent(typeof(Enemy_FloatingUnit)) ).GetNewPath();
		}
	}
}
