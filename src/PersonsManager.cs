/*
 * Spawns walking people at random intervals. Each run of aleatoryPerson waits 3 to 7 seconds,
 * because the integer Random.Range excludes 8. It then picks a random route and prefab, places the
 * person on the route's start node at height yStart and sends it toward the end node. Finally it
 * messages itself again, so spawning repeats for as long as the object lives.
 */
using UnityEngine;
using System.Collections;

public class PersonsManager : MonoBehaviour
{
	[System.Serializable]
	public class GridWays
	{
		public int startPosX;
		public int startPosY;
		public int endPosX;
		public int endPosY;
	}
	public GridWays[] ways;
	public Transform[] persons;
	public float yStart = 0.74f;
	PathfindingControl _pathControl;
		
	// Use this for initialization
	void Start ()
	{
		_pathControl = GameObject.FindWithTag ("Pathfinding").GetComponent<PathfindingControl> ();	
		SendMessage ("aleatoryPerson");
	}
	
	IEnumerator aleatoryPerson ()
	{
		yield return new WaitForSeconds (Random.Range (3, 8));
		
		GridWays way = ways [Random.Range (0, ways.Length)];
		Vector3 pos = _pathControl.getNodeGrid (way.startPosX, way.startPosY).transform.position;
		pos.y = yStart;
		Transform p = Instantiate (persons [Random.Range (0, persons.Length)], pos, Quaternion.identity);
		p.GetComponent<Person> ().Initialize (pos);
		p.GetComponent<Person> ().settingTarget (way.endPosX, way.endPosY);
		
		SendMessage ("aleatoryPerson");
	}				
}
