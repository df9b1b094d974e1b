/*
 * Runs the player's building placement mode and a scripted construction path. Assigning buildData
 * enables the component. Each Update then raycasts the pointer onto the grid layer (the screen
 * centre on the first frame) and turns the door toward a neighbouring sidewalk. It lays out one
 * marker per footprint cell plus an optional sidewalk marker, coloured allowed, denied or door. A
 * desktop click or constructByTouch calls onConstructThis, which instantiates the prefab facing
 * the sidewalk, marks footprint cells as building obstacles, links the sidewalk cell, charges the
 * cost and registers the build. IAConstructHouse reuses that path with preset grids and
 * orientation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstructManager : MonoBehaviour
{
	//public stuffs
	public Build[] stores;
	public Build[] environment;
	public Build[] services;
	public GameObject[] constructoids;

	public Transform gridItem;
	public Material gridAllow;
	public Material gridDeny;
	public Material gridDoor;
	public LayerMask gridLayer;

	//private
	private GameManager _gameManager;
	private UserInterface _userInterface;
	private PathfindingControl _pathControl;
	private BuildManager _buildManager;
	//public for test
	public Build IAHouse;
	public IAGridPosition[] IAGridPositions;

	private Build _buildData;
	private bool inConstructMode;
	private bool showingOrientation;
	private int lastOrientationY;
	/// <summary>
	/// Door direction as a unit grid step; right (X=1) is the starting side, and getBestOrientation
	/// overwrites both axes whenever it finds a sidewalk, so only one axis is ever non-zero.
	/// </summary>
	private int lastOrientationX = 1;
	/// <summary>
	/// When true, the next hit test aims at the screen centre instead of the pointer so the preview
	/// appears at once; reset each time the preview is torn down.
	/// </summary>
	private bool rayStarting = true;
	private RaycastHit hit;
	private PathfindingGrid gridItemGrid;
	/// <summary>
	/// Set on each grid hit and cleared by any failing footprint or sidewalk cell; both construct
	/// triggers read it.
	/// </summary>
	private bool allowToConstruct;
	/// <summary>
	/// Set by IAConstructHouse for a single onConstructThis call, which then uses the IA
	/// orientation and grids instead of the preview markers.
	/// </summary>
	private bool isIAConstruction;
	private int IAXOrientation;
	private int IAYOrientation;
	private PathfindingGrid[] IAGrids;

	public List<Build> in_construction = new List<Build> ();
	public List<Build> having_trouble = new List<Build> ();
	public List<Build> in_investigation = new List<Build> ();
	/// <summary>
	/// Preview markers in footprint order, row by row with xSize per row, optionally followed by
	/// one sidewalk marker; the door marker sits in the first row at doorInGridPosition.
	/// </summary>
	private List<Transform> gridOrientation = new List<Transform> ();

	//public 
	public Build buildData {
		get {
			return _buildData;
		} set {
			// Assigning restarts placement: any old preview is destroyed and the component
			// enabled, so the next Update rebuilds markers sized for the new build.
			_buildData = value;
			startConstruct ();
		}
	}

	//return item to put in the grid
	public Transform gridControlDoor {
		get {
			// The door marker is only reported while placement is active.
			if (inConstructMode && gridOrientation[ buildData.properties.doorInGridPosition ] != null) {
				return gridOrientation[ buildData.properties.doorInGridPosition ];
			}
			return null;
		}
	}

	void Awake ()
	{
		_gameManager = GetComponent<GameManager> ();
		_userInterface = GetComponent<UserInterface> ();
		_buildManager = GetComponent<BuildManager> ();
		_pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl> ();

		// Stays disabled until a build is assigned, so Update does not run while idle.
		enabled = false;
	}

	private void startConstruct() {
		if (inConstructMode) {
			destroyGridOrientation ();
		}
		// Must follow destroyGridOrientation, which clears this flag.
		inConstructMode = true;
		enabled = true;
	}

	public void stopConstruct() {
		if (inConstructMode) {
			destroyGridOrientation ();
			// Only an active placement returns the player to idle and disables the component.
			_gameManager.playerStatus = GameManager.PlayerStatusType.idle;
			enabled = false;
		}
	}

	private void destroyGridOrientation() {
		//orientation
		if (gridOrientation.Count > 0) {
			foreach (Transform item in gridOrientation) {
				Destroy (item.gameObject);
			}
		}
		// Resetting the flags makes the next placement start from the screen centre with
		// construction disallowed.
		gridOrientation.Clear ();

		inConstructMode = false;
		rayStarting = true;
		allowToConstruct = false;
	}

	void Update ()
	{
		if (inConstructMode) {
			//cancel grid release
			if (_gameManager.playerStatus != GameManager.PlayerStatusType.building || buildData == null) {
				destroyGridOrientation();
				return;
			}

			//orientation draw
			int xSize = Mathf.RoundToInt (_buildData.properties.size.x);
			int zSize = Mathf.RoundToInt (_buildData.properties.size.y);
			// Markers are created once per placement: xSize times zSize cells, e.g. a 2 by 3 size
			// gives 6, plus one when a sidewalk is needed.
			if (gridOrientation.Count == 0) {
				//orientation
				for (int j = 0; j < zSize; j++) {
					for (int x = 0; x < xSize; x++) {
						Transform o = Instantiate (gridItem, Vector3.zero, Quaternion.identity);
						gridOrientation.Add (o);
					}
				}

				//if need sidewalk
				if (buildData.properties.needSideWalk) {
					Transform sw = Instantiate (gridItem, Vector3.zero, Quaternion.identity);
					gridOrientation.Add (sw);
				}

				showingOrientation = true;
			}

			Vector3 mousePosition = Input.mousePosition;
			//cancel event for draw in mobile version
			if (!_userInterface.mouseOrTouchPermission ()) {
				// A point far off screen stands in for the pointer while the UI owns the input, so
				// those touches do not move the preview.
				mousePosition.x = -9999;
				mousePosition.y = -9999;
			}
			
			Ray ray = Camera.main.ScreenPointToRay (mousePosition);
			
			if (rayStarting) {
				ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width / 2, Screen.height / 2));
				rayStarting = false;
			}

			// Only a grid-layer hit within 150 units updates the preview and allowToConstruct; on
			// a miss the previous state is kept.
			if (Physics.Raycast (ray.origin, ray.direction, out hit, 150, gridLayer)) {

				if(!showingOrientation) {
					foreach(Transform orientation in gridOrientation) {
						orientation.GetComponent<Renderer> ().enabled = true;
					}
					showingOrientation = true;
				}

				// Assumed valid, then cleared by any failing cell below.
				allowToConstruct = true;

				//grid altitude
				float gridAltitude = 0.41f;

				//grid item on pos
				gridItemGrid = hit.collider.GetComponent<PathfindingGrid> ();

				//center building
				int gx = gridItemGrid.x;
				int gy = gridItemGrid.y;

				//orientation for sidewalk
				getBestOrientation (gx, gy, 1, 0);
				getBestOrientation (gx, gy, -1, 0);
				getBestOrientation (gx, gy, 0, 1);
				getBestOrientation (gx, gy, 0, -1);

				//orientation draw
				int index = 0;
				
				//valid to construct
				for (int i = 0; i < zSize; i++) {
					for (int j = 0; j < xSize; j++) {
						//grid position of door
						int doorPos = _buildData.properties.doorInGridPosition;

						//filling all draw
						int lastj = (j - doorPos);
						int lasti = i;

						//orientation
						int orientationTemp;
						//orientation right
						if (lastOrientationX == 1) {
							// Rotates the offset to the chosen side; e.g. facing right, row 1 and
							// column door+2 (lasti 1, lastj 2) become lasti 2, lastj -1. Facing
							// top leaves it unchanged.
							int temp = lasti * -1;
							lasti = lastj;
							lastj = temp;
						}
						//orientation left
						else if (lastOrientationX == -1) {
							orientationTemp = lasti;
							lasti = lastj * -1;
							lastj = orientationTemp;
						}
						//orientation bottom
						else if (lastOrientationY == 1) {
							lasti *= -1;
							lastj *= -1;
						}

						// Grid cells are 2 world units apart, so offsets are doubled; the height
						// is fixed at the marker altitude.
						Vector3 filler = new Vector3(gridItemGrid.transform.position.x + (lastj * 2), gridAltitude, gridItemGrid.transform.position.z + (lasti * 2));
						
						PathfindingGrid item = _pathControl.getNodeT (filler);
						

						// Cells off the grid hide their marker; cells that are not normal or not
						// walkable show the deny material. Either case blocks construction.
						if (item == null) {
							gridOrientation[ index ].GetComponent<Renderer> ().enabled = false;
							allowToConstruct = false;
						} else {
							if (item.type != PathfindingGrid.gridType.normal || !item.walkable) {
								gridOrientation[ index ].GetComponent<Renderer> ().sharedMaterial = gridDeny;
								allowToConstruct = false;
							} else {
								//orientation for door
								if (j == doorPos && i == 0) {
									// The door marker is rotated to face the sidewalk: 0 for
									// right, 90 for top, 180 for left, -90 for bottom, the same
									// mapping onConstructThis uses.
									gridOrientation[ index ].GetComponent<Renderer> ().sharedMaterial = gridDoor;

									Vector3 orientation = Vector3.zero;
									//orientation top, default, do not confuse!!!
									if (lastOrientationY == -1) {
										orientation.y = 90;
									//orientation left
									} else if (lastOrientationX == -1) {
										orientation.y = 180;
									//orientation bottom
									} else if (lastOrientationY == 1) {
										orientation.y = -90;
									}
									
									gridOrientation[ index ].transform.rotation = Quaternion.Euler(orientation);
								//orientation free to construct
								} else {
									gridOrientation[ index ].GetComponent<Renderer> ().sharedMaterial = gridAllow;
								}
							}
							//orientation on
							if (!gridOrientation[ index ].GetComponent<Renderer> ().enabled) {
								gridOrientation[ index ].GetComponent<Renderer> ().enabled = true;
							}

							//orientation position
							gridOrientation [ index ].position = filler;

						}

						//next orientation
						index++;
						
					}
				}

				//sidewalk position, always behind door
				PathfindingGrid sideWalkT = _pathControl.getNodeGrid (gx + lastOrientationX, gy + lastOrientationY);

				//test if building need a sideWalk
				if (buildData.properties.needSideWalk) {
					// The sidewalk cell is the hovered cell's neighbour in the chosen direction
					// and must have sidewalk type; a missing cell hides the marker and blocks
					// construction.
					if (sideWalkT == null) {
						gridOrientation[ index ].GetComponent<Renderer> ().enabled = false;
						allowToConstruct = false;
					} else {
						if (sideWalkT.type != PathfindingGrid.gridType.sidewalk) {
							gridOrientation [ index ].GetComponent<Renderer> ().sharedMaterial = gridDeny;
							allowToConstruct = false;
						} else {
							gridOrientation [ index ].GetComponent<Renderer> ().sharedMaterial = gridAllow;
						}

						//orientation on
						if (!gridOrientation[ index ].GetComponent<Renderer> ().enabled) {
							gridOrientation [ index ].GetComponent<Renderer> ().enabled = true;
						}

						//orientation position
						Vector3 ps = sideWalkT.gameObject.transform.position;
						ps.y = gridAltitude;
						gridOrientation [ index ].position = ps;
					}
				}

				//construct is not mobile
				if (allowToConstruct && Input.GetMouseButtonDown(0) && _gameManager.inputType == GameManager.InputStyleType.desktop) {
					// Desktop builds on a fresh click over a valid preview; mobile goes through
					// constructByTouch instead.
					onConstructThis(gridItemGrid.transform.position);
				}
			}
		}
	}

	public void constructByTouch() {
		// Uses the grid cell and permission from the last Update, so it acts only after a preview
		// frame has hit the grid.
		if (allowToConstruct && inConstructMode && _gameManager.inputType == GameManager.InputStyleType.mobile) {
			onConstructThis (gridItemGrid.transform.position);
		}
	}

	//get best orientation to sidewalk
	private void getBestOrientation(int posX, int posY, int orientationX, int orientationY) {
		// A neighbour counts only if it exists, is a sidewalk and is walkable; otherwise the
		// stored direction is left unchanged.
		PathfindingGrid gridt = _pathControl.getNodeGrid (posX + orientationX, posY + orientationY);

		if (gridt != null && gridt.type == PathfindingGrid.gridType.sidewalk && gridt.walkable) {
			lastOrientationX = orientationX;
			lastOrientationY = orientationY;
		}
	}

	/// <summary>
	/// Construct the house and put in the grid
	/// </summary>
	/// <param name="pos">Position grid to construct</param>
	private void onConstructThis (Vector3 pos) {
		//orientation
		Vector3 orientation = Vector3.zero;
		//for IA test
		if (isIAConstruction) {
			//orientation top, default, do not confuse!!!
			if (IAYOrientation == -1) {
				orientation.y = 90;
			//orientation left
			} else if (IAXOrientation == -1) {
				orientation.y = 180;
			//orientation bottom
			} else if (IAYOrientation == 1) {
				orientation.y = -90;
			}
		} else {
			//orientation top, default, do not confuse!!!
			if (lastOrientationY == -1) {
				orientation.y = 90;
			//orientation left
			} else if (lastOrientationX == -1) {
				orientation.y = 180;
			//orientation bottom
			} else if (lastOrientationY == 1) {
				orientation.y = -90;
			}
		}

		//construct build
		GameObject construction;
		//for IA test
		if (isIAConstruction) {
			// The build is placed at the hovered door cell, or the preset door cell for IA,
			// rotated to face the sidewalk.
			construction = Instantiate (IAHouse.gameObject, pos, Quaternion.Euler (orientation));
		} else {
			construction = Instantiate (_buildData.gameObject, pos, Quaternion.Euler (orientation));
		}
		Build build = construction.GetComponent<Build> ();

		//set building in the pathfinding path
		if (isIAConstruction) {
			// Preset cells are sorted by current type: normal cells become building obstacles
			// owned by the build, and a sidewalk cell is linked back to it.
			for (int i = 0; i < IAGrids.Length; i++) {
				//building
				if (IAGrids[ i ].type == PathfindingGrid.gridType.normal) {
					_pathControl.setObstacle (IAGrids[ i ].x, IAGrids[ i ].y, PathfindingGrid.gridType.buidingArea);
					build.gridOcupation.Add (IAGrids[ i ]);
				}
				//sidewalk
				else if (IAGrids[ i ].type == PathfindingGrid.gridType.sidewalk) {
					IAGrids[ i ].buildReference = build;
					build.sideWalk = IAGrids[ i ];
				}
			}
		} else {
			for (int i = 0; i < gridOrientation.Count; i++) {
				
				// Each marker position is mapped back to its grid node; the markers still exist
				// because they are destroyed only after this loop.
				PathfindingGrid item = _pathControl.getNode (gridOrientation [ i ].transform.position);
				
				//building
				if (item.type == PathfindingGrid.gridType.normal) {
					_pathControl.setObstacle (item.x, item.y, PathfindingGrid.gridType.buidingArea);
					build.gridOcupation.Add (item);
				}
				//sidewalk
				else if (item.type == PathfindingGrid.gridType.sidewalk) {
					item.buildReference = build;
					build.sideWalk = item;
				}
			}
		}
		

		//money for construction
		if (!isIAConstruction) {
			// Only player placements are charged the build's cost.
			MainGame.globalMoney -= build.properties.cost;
		}

		//destroy all orientation
		destroyGridOrientation ();
		
		//start of construction
		build.startConstruction (true);
		
		//add build to game
		_buildManager.addBuild (build);

		//cancel IA
		if (isIAConstruction) {
			// Resetting here makes the next call a player placement again.
			isIAConstruction = false;
		}
	}

	/// <summary>
	/// Put a fake build for AI test when IA construct build
	/// </summary>
	/// <returns><c>true</c>, if I house was constructed, <c>false</c> otherwise.</returns>
	public bool IAConstructHouse() {
		if (IAGridPositions.Length > 0) {
			// Picks one preset at random and gives up if it fails Test, without trying the others.
			int rand = Random.Range (0, IAGridPositions.Length);
			if (IAGridPositions[ rand ].Test ()) {
				isIAConstruction = true;
				IAXOrientation = IAGridPositions[ rand ].orientationX;
				IAYOrientation = IAGridPositions[ rand ].orientationY;
				IAGrids = IAGridPositions[ rand ].grids;

				// The preset's door cell is the placement point, matching the player path, which
				// builds at the hovered door cell.
				onConstructThis (IAGridPositions[ rand ].door.thisTransform.position);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Remove build position of grid
	/// </summary>
	/// <param name="g">The grid of construction</param>
	public void removeGridPositions(PathfindingGrid g) {
		// Frees the cell from the pathfinding grid using its current type.
		_pathControl.removeObstacle (g.x, g.y, g.type);
	}

}

/// <summary>
/// Class to fake IA construction
/// </summary>
[System.Serializable]
public class IAGridPosition {
	public PathfindingGrid[] grids;
	public PathfindingGrid door;
	public int orientationX;
	public int orientationY;

	/// <summary>
	/// Test this grids selected
	/// </summary>
	/// <returns><c>true</c>, if have space for contruction, <c>false</c> otherwise.</returns>
	public bool Test() {
		// True only when the array is non-empty and every cell is walkable; an empty array returns
		// false.
		if (grids.Length > 0) {
			for (int i = 0; i < grids.Length; i++) {
				if (!grids[ i ].walkable) {
					return false;
				}
			}
			return true;
		}
		return false;
	}
}
