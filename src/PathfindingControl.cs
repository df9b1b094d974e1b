/*
 * Awake runs setConfig, which puts every PathfindingGrid into a 2D array by its x and y and
 * records where cell 0,0 lies in the world. World points map to cells by rounding their distance
 * from that origin in 2-unit steps. findPath runs a breadth first search over the four side
 * neighbours, limited to walkable cells of one type. Obstacles change a cell's type and
 * walkability, which the search then respects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Indexes the PathfindingGrid cells of the scene and finds paths over them.
/// </summary>
public class PathfindingControl : MonoBehaviour
{
	/// <summary>
	/// Starts empty, so every lookup returns null until setConfig runs.
	/// </summary>
	private PathfindingGrid[,] grid = new PathfindingGrid[0, 0];
	private Vector3 origin;

	void Awake ()
	{
		setConfig ();
	}

	public void setConfig ()
	{
		PathfindingGrid[] cells = FindObjectsOfType<PathfindingGrid> ();
		int width = 0;
		int height = 0;
		foreach (PathfindingGrid cell in cells) {
			// The array size is the largest index plus one: cells up to 21,11 give 22 by 12.
			width = Mathf.Max (width, cell.x + 1);
			height = Mathf.Max (height, cell.y + 1);
		}

		grid = new PathfindingGrid[width, height];
		foreach (PathfindingGrid cell in cells) {
			grid [cell.x, cell.y] = cell;
			// The world position of cell 0,0.
			origin = cell.transform.position - new Vector3 (cell.x * 2, 0, cell.y * 2);
		}
	}

	public PathfindingGrid getNodeGrid (int x, int y)
	{
		// Out of range indexes give null instead of an exception.
		if (x < 0 || y < 0 || x >= grid.GetLength (0) || y >= grid.GetLength (1)) {
			return null;
		}
		return grid [x, y];
	}

	public PathfindingGrid getNode (Vector3 position)
	{
		return getNodeT (position);
	}

	public PathfindingGrid getNodeT (Vector3 position)
	{
		// With origin (0,0,0), the point (5.2, 0, 8.6) gives round(2.6) = 3 and round(4.3) = 4, so
		// cell 3,4.
		return getNodeGrid (Mathf.RoundToInt ((position.x - origin.x) / 2f), Mathf.RoundToInt ((position.z - origin.z) / 2f));
	}

	public void setObstacle (int x, int y, PathfindingGrid.gridType type)
	{
		PathfindingGrid cell = getNodeGrid (x, y);
		cell.type = type;
		cell.walkable = false;
	}

	public void removeObstacle (int x, int y, PathfindingGrid.gridType type)
	{
		PathfindingGrid cell = getNodeGrid (x, y);
		if (cell != null && cell.type == type) {
			// A cell is freed only when its type still matches the one given.
			cell.type = PathfindingGrid.gridType.normal;
			cell.walkable = true;
		}
	}

	/// <summary>
	/// The world positions of the cells from start to goal over walkable cells of typeWalk, or null
	/// when there is no way.
	/// </summary>
	public List<Vector3> findPath (Vector3 from, Vector3 to, PathfindingGrid.gridType typeWalk, bool diagonal)
	{
		PathfindingGrid start = getNode (from);
		PathfindingGrid goal = getNode (to);
		if (start == null || goal == null) {
			return null;
		}

		// Breadth first: every step costs the same.
		Dictionary<PathfindingGrid, PathfindingGrid> cameFrom = new Dictionary<PathfindingGrid, PathfindingGrid> ();
		Queue<PathfindingGrid> open = new Queue<PathfindingGrid> ();
		// Mapping start to null marks it as visited and ends the walk back along the path.
		cameFrom [start] = null;
		open.Enqueue (start);
		int[] stepX = { 1, -1, 0, 0 };
		int[] stepY = { 0, 0, 1, -1 };

		while (open.Count > 0) {
			PathfindingGrid current = open.Dequeue ();
			if (current == goal) {
				List<Vector3> path = new List<Vector3> ();
				// Walking back and inserting at the front puts start first and goal last. The
				// start cell itself is never checked for type or walkability.
				for (PathfindingGrid c = goal; c != null; c = cameFrom [c]) {
					path.Insert (0, c.transform.position);
				}
				return path;
			}
			for (int i = 0; i < 4; i++) {
				PathfindingGrid next = getNodeGrid (current.x + stepX [i], current.y + stepY [i]);
				// The visited check keeps each cell in the queue at most once.
				if (next != null && next.walkable && next.type == typeWalk && !cameFrom.ContainsKey (next)) {
					cameFrom [next] = current;
					open.Enqueue (next);
				}
			}
		}
		// The queue ran out without reaching the goal.
		return null;
	}
}
