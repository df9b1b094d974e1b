using UnityEngine;

/// <summary>
/// One cell of the pathfinding grid. Cells are 2 world units apart, x along world x and y along
/// world z.
/// </summary>
public class PathfindingGrid : MonoBehaviour
{
	// normal is free land to build on, buidingArea a cell taken by a build, street the cars' road.
	public enum gridType
	{
		normal,
		sidewalk,
		buidingArea,
		street
	}

	public int x;
	public int y;
	public gridType type;
	public bool walkable = true;
	// The build whose door opens on this sidewalk.
	public Build buildReference;
	public Transform thisTransform;

	void Awake ()
	{
		thisTransform = transform;
	}
}
