/*
 * Moves a vehicle along a fixed route and, for a bus, lets passengers off once. Awake picks a
 * random paint material and converts the dropIn and dropPeople grid coordinates to world
 * positions. Start builds the route by pathfinding each segment in vehicleWay and joining the
 * results. Update moves toward each waypoint and holds position while a forward raycast finds
 * something in vehicleMask within 2 units. The vehicle destroys itself after the last waypoint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the start and end grid pairs that make up one vehicle's route.
/// </summary>
[Serializable]
public class VehicleWays {
    public BuildManager.Ways[] ways;
}

public class Vehicle : MonoBehaviour {
    public PathfindingGrid.gridType typeWalk;
	private PathfindingControl _pathControl;
    public VehicleWays vehicleWay;
    public Vector3 targetPos;
    public Material[] cloths;
    public Person clients;
    public Transform itemCloth;
    public LayerMask vehicleMask;
    public bool isBus;
    public Vector2 dropIn;
    public Vector2 dropPeople;

    private Transform thisTransform;
    public float personVelocity = 0.6f;
    private Vector3 posToDrop;
    private Vector3 posPeople;
    private bool dropped;
    private bool dropping;
    private BuildManager _buildMananger;

    private bool found;
    private int moveNextNode;
    private List<Vector3> targetWay = new List<Vector3>();
    

    void Awake() {
        _pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl>();
        _buildMananger = GameObject.FindWithTag( "GameController" ).GetComponent<BuildManager>();
        itemCloth.GetComponent<Renderer>().sharedMaterial = cloths[UnityEngine.Random.Range(0, cloths.Length)];
        thisTransform = transform;
        posToDrop = _pathControl.getNodeGrid((int)dropIn.x, (int)dropIn.y).thisTransform.position;
        posPeople = _pathControl.getNodeGrid( (int)dropPeople.x, (int)dropPeople.y ).thisTransform.position;
    }

    void Start() {
        if ( isBus ) {
            // The bus sound comes from the AudioManager on the same object as BuildManager.
            _buildMananger.GetComponent<AudioManager>().playFx( AudioManager.FxType.bus );
        }
        getWayToTarget();
    }
    
    private void lookToTarget( Vector3 look ) {
        Vector3 thisPosition = thisTransform.position;
        Vector3 lookOf = new Vector3(look.x, thisPosition.y, look.z);
        lookOf = lookOf - thisPosition;
        Quaternion targetDir;
        if ( lookOf != Vector3.zero ) {
            targetDir = Quaternion.LookRotation( lookOf );
        } else {
            targetDir = Quaternion.Euler( Vector3.zero );
        }
        thisTransform.rotation = Quaternion.Slerp( thisTransform.rotation, targetDir, 10f * Time.deltaTime );
    }
    
    public void settingTarget( int posX, int posY) {
		PathfindingGrid target = _pathControl.getNodeGrid( posX, posY);
		targetPos = target.gameObject.transform.position;
	}

	private void getWayToTarget() {
		targetWay = getTotalWay(vehicleWay);
		if( targetWay != null && targetWay.Count>0) {
			found = true;
			moveNextNode = 0;
		}
	}

	/// <summary>
	/// Each segment's path is appended as returned: segments (0,0)→(5,0) and (5,0)→(5,8) yield the
	/// first path followed by the second, with no merging of the shared node.
	/// </summary>
	private List<Vector3> getTotalWay(VehicleWays Vways) {
		List<Vector3> lwayresult = new List<Vector3>();
		for ( int i = 0; i < Vways.ways.Length; i++ ) {
			List<Vector3> lpath = _pathControl.findPath(
			    _pathControl.getNodeGrid((int)Vways.ways[i].start.x, (int)Vways.ways[i].start.y).transform.position,
			    _pathControl.getNodeGrid((int)Vways.ways[i].end.x, (int)Vways.ways[i].end.y).transform.position,
			    typeWalk, false);
			lwayresult.AddRange( lpath );
		}
		return lwayresult;
	}

	void Update () {
		if(found) {
			gotoTarget();
		}
	}

	private void gotoTarget() {
        Vector3 nextTarget = targetWay[moveNextNode];
        nextTarget.y += 0.01f;
        lookToTarget( nextTarget );

        // The drop check runs before movement. The first time a bus comes within 0.7 units of
        // posToDrop, it starts the coroutine, and while dropping is true it returns every frame so
        // the bus waits. dropped keeps the stop from repeating.
        if (Vector3.Distance(thisTransform.position, posToDrop) < 0.7f && isBus) {
            if ( !dropped) {
                dropping = true;
                dropped = true;

                StartCoroutine( "dropPeopleHere" );
                return;
            } else {
                if ( dropping ) {
                    return;
                }
            }
        }
        
        if ( Vector3.Distance( thisTransform.position, nextTarget ) > 0.7f ) {
            // When blocked, the vehicle stays put but has already turned toward the waypoint this
            // frame; it moves again once the ray is clear.
            if ( !Physics.Raycast( thisTransform.position, thisTransform.forward, 2f, vehicleMask ) ) {
                thisTransform.position = Vector3.MoveTowards( thisTransform.position, nextTarget, Time.deltaTime * personVelocity );
            }
        } else {
            if ( moveNextNode < targetWay.Count-1 ) {
                moveNextNode += 1;
            } else {
                found = false;
                Destroy(gameObject);
            }
		}
	}

    IEnumerator dropPeopleHere() {
        // Integer Random.Range excludes the upper bound, so 6 to 9 attempts are made. Attempts
        // count even when the pool returns no person, and the one-second wait follows only a
        // successful drop. With 7 drawn and 3 available, 3 people appear a second apart and the
        // other attempts take no time.
        int peoples = UnityEngine.Random.Range(6, 10);
        int droppedP = 0;
        while (droppedP < peoples) {
            droppedP++;
            Person p = _buildMananger.getNextClientAvailable();
            if(p!=null) {
                p.Initialize( posPeople );
                p.setInterest( _buildMananger.getInteresting(), _buildMananger );
                yield return new WaitForSeconds( 1f );
            }
            
        }
        dropping = false;
    }
}
