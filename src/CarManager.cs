/*
 * Spawns a bus once per in-game day. Start resolves the pathfinding and build managers before
 * registering the hour listener. The listener acts only at hour 10 once at least ten stores are
 * completed, and places the bus at the grid node of the first leg of the bus route.
 */
using UnityEngine;

public class CarManager : MonoBehaviour
{

	public Vehicle car;
	public Vehicle bus;

	private PathfindingControl _pathControl;
	private BuildManager _buildMananger;

	void Start ()
	{
		_pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl> ();
		_buildMananger = GameObject.FindWithTag ("GameController").GetComponent<BuildManager> ();

		//events
		CylerexActivity.addListener ("timerEventHourChange", hourEventHandler);
	}

	private void hourEventHandler(CylerexEvent ev) {
		//bus
		if (TimerManager.hour == 10) {
			if (_buildMananger.buildStoreCompleted >= 10) {
				VehicleWays busWay = _buildMananger.busWay;

				//get start position
				PathfindingGrid start = _pathControl.getNodeGrid ((int)busWay.ways[ 0 ].start.x, (int)busWay.ways[ 0 ].start.y);
				Vehicle thisBus = Instantiate(bus, start.thisTransform.position, Quaternion.identity);
				// The new bus is given the same route object the build manager holds.
				thisBus.vehicleWay = busWay;

			}
		}
	}
}
