/*
 * Walks an NPC from where it spawns to a randomly chosen exit point and removes it on arrival.
 * Awake caches the managers and the starting grid node. Start picks an exit from
 * BuildManager.peopleWays, with objects tagged "trief" waiting one second first. Update then
 * follows the path from PathfindingControl node by node. On the last node it reports to
 * EventManager if it is a riotman or to BuildManager if it is an agent, then destroys itself;
 * gotcha destroys it early without either report.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Npcs : MonoBehaviour {
	private PathfindingControl _pathControl;
	
	public Vector3 targetPos;
	public PathfindingGrid.gridType typeWalk;
    public float personVelocity = 0.6f;
    public float walkingAnimationVelocity = 1f;
    public bool haveAnimation = true;
    public bool isRiotman = false;
    public bool isAgent = false;
    [SerializeField] private Animation[] underwalk;
    private BuildManager _buildManager;
    private EventManager _eventMananger;
    
    private Transform thisTransform;
    private List<Vector3> targetWay = new List<Vector3>();

    void Awake() {
        _buildManager = GameObject.FindWithTag( "GameController" ).GetComponent<BuildManager>();
        _eventMananger = _buildManager.GetComponent<EventManager>();
		_pathControl = GameObject.FindWithTag( "Pathfinding" ).GetComponent<PathfindingControl>();

        // The walk clip's speed is set once here, so every later Play("walk") uses
        // walkingAnimationVelocity; underwalk holds extra Animation components driven the same
        // way.
        animLocal = GetComponent<Animation>();
        if ( haveAnimation ) {
            if( animLocal!=null ) {
                animLocal.Play( "idle" );
                animLocal[ "walk" ].speed = walkingAnimationVelocity;
            }
            if( underwalk.Length > 0 ) {
                for ( int i = 0; i < underwalk.Length ; i++ ) {
                    underwalk[ i ].Play( "idle" );
                    underwalk[ i ][ "walk" ].speed = walkingAnimationVelocity;
                }
            }
        }

        thisTransform = transform;
		// The starting node comes from the spawn position, and findExit measures exit distances
		// from it.
		myGridPos = _pathControl.getNode( thisTransform.position );
	}

    void Start() {
        if (gameObject.tag == "trief") {
            StartCoroutine( "delayToRun" );
        } else {
            findExit();
        }
    }
    IEnumerator delayToRun() {
        yield return new WaitForSeconds( 1f );
        findExit();   
    }


    private bool found;
    private int moveNextNode;

    void Update() {
		if( found ) {
			gotoTarget();
		}
	}

    private Animation animLocal;
    private void walkAnim() {
        if ( haveAnimation ) {
            if ( animLocal != null && !animLocal.IsPlaying( "walk" ) ) {
                animLocal.Play( "walk" );
            }
            if ( underwalk.Length > 0 ) {
                for ( int i = 0; i < underwalk.Length; i++ ) {
                    if ( !underwalk[ i ].IsPlaying( "walk" ) ) {
                        underwalk[ i ].Play( "walk" );
                    }
                }
            }
        }
    }
    private void gotoTarget() {
        walkAnim();
        
        Vector3 nextTarget = targetWay[moveNextNode];
		nextTarget.y += 0.01f;
        lookToTarget( nextTarget );
        
        // A node counts as reached within 0.4 units, so the NPC never has to land exactly on it;
        // MoveTowards covers personVelocity units per second, e.g. 0.6 at 60 fps is 0.01 per
        // frame.
        if( Vector3.Distance( thisTransform.position, nextTarget )>0.4f ) {
            thisTransform.position = Vector3.MoveTowards( thisTransform.position, nextTarget, Time.deltaTime * personVelocity );
        } else {
            if(moveNextNode<targetWay.Count-1) {
                moveNextNode +=1;
            } else {
                // The riotman and agent flags are checked independently, so an object with both
                // set reports to both managers before it is destroyed.
                if ( isRiotman ) {
                    _eventMananger.removeRiotman();
                }
                if ( isAgent ) {
                    _buildManager.IAAgentDone();
                }
                found = false;
                Destroy( gameObject );
            }
        }
    }

    private void lookToTarget( Vector3 look ) {
        Vector3 thisPosition = thisTransform.position;
        // Flattening the target to the NPC's own height limits the turn to yaw; a zero offset
        // gives no direction, so identity is used, and Slerp by 7 × deltaTime turns gradually
        // rather than snapping.
        Vector3 lookOf = new Vector3( look.x, thisPosition.y, look.z );
        lookOf = lookOf - thisPosition;
		
		Quaternion targetDir;
        if ( lookOf != Vector3.zero ) {
            targetDir = Quaternion.LookRotation( lookOf );
        } else {
            targetDir = Quaternion.Euler( Vector3.zero );
        }
        thisTransform.rotation = Quaternion.Slerp( thisTransform.rotation, targetDir, 7f * Time.deltaTime );
    }

    public void gotcha() {
        found = false;
        Destroy( gameObject );
    }

    private PathfindingGrid myGridPos;
    private void findExit() {
        moveNextNode = 0;
        Vector2 way = Vector2.zero;
        bool canFind = false;
        // With no way more than 10 grid units away, the first draw is taken.
        bool noneFar = Array.TrueForAll( _buildManager.peopleWays, w => Vector2.Distance( new Vector2( myGridPos.x, myGridPos.y ), w ) <= 10 );
        while(!canFind) {
            way = _buildManager.peopleWays[ UnityEngine.Random.Range( 0, _buildManager.peopleWays.Length ) ];
            if ( noneFar || Vector2.Distance( new Vector2( myGridPos.x, myGridPos.y ), way ) > 10 ) {
                canFind = true;
            }
        }
		settingTarget( (int)way.x, (int)way.y );
	}

	public void settingTarget( int posX, int posY) {
		PathfindingGrid target = _pathControl.getNodeGrid( posX, posY);
		targetPos = target.thisTransform.position;
        getWayToTarget();
	}

	private void getWayToTarget() {
		targetWay = _pathControl.findPath( thisTransform.position, targetPos, typeWalk, false );
		// On a null or empty path, found is left unchanged, so an NPC that never got a path stays
		// where it is.
		if( targetWay != null && targetWay.Count>0) {
			found = true;
			moveNextNode = 0;
		}
	}
}
