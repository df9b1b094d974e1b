/*
 * Models a pooled shopper that is hidden rather than destroyed when done. Initialize places and
 * shows it, setInterest sends it to the sidewalk of a random open store or service in its
 * category, and Update follows the path node by node. The buy flag marks the outbound trip (false)
 * and the trip home (true). At the end of an outbound path it may roll to enter the adjacent
 * building and waits behind the door until exitToStore sets buy. It then walks back to where it
 * stood and heads for an exit, where removeClient is called and it is parked at
 * BuildManager.stackPosition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Person : MonoBehaviour {
    public Build.BuildCategory interesting;

    private PathfindingControl _pathControl;

	public Vector3 targetPos;
	public PathfindingGrid.gridType typeWalk;
    public float personVelocity = 0.6f;
    public bool haveAnimation = true;

    private BuildManager _buildManager;
    public Material[] cloths;
    public Renderer[] itemCloth;
    public Transform thisTransform;
    private Animation anim;
    public bool buy = true;
    private bool found;
    private int moveNextNode;
    private Vector3 doorBehindPosition;
    private Build storeToEnter;
    public bool entering;
    
    private Vector3 previous;

    private List<Vector3> targetWay = new List<Vector3>();

    void Awake() {
		_pathControl = GameObject.FindWithTag( "Pathfinding" ).GetComponent<PathfindingControl>();
        _buildManager = GameObject.FindWithTag( "GameController" ).GetComponent<BuildManager>();
        anim = GetComponent<Animation>();
        if ( haveAnimation ) {
            anim.Play("idle");
        }

        // Each clothing renderer gets a random material once and starts hidden, so a pooled person
        // stays invisible until Initialize.
        if (itemCloth.Length > 0) {
            for (int i = 0; i < itemCloth.Length; i++) {
                itemCloth[i].sharedMaterial = cloths[UnityEngine.Random.Range(0, cloths.Length)];
                itemCloth[i].enabled = false;
            }
        }
        thisTransform = transform;
	}

    public void setInterest(Build.BuildCategory interest, BuildManager _myManager) {
        interesting = interest;
        _buildManager = _myManager;
        // Candidates must be open store or service buildings of the requested category; with none,
        // the person goes straight to an exit as a leaving customer.
        List<Build> searchByInterests = _myManager.builds.FindAll(delegate (Build i) {
            return (i.buildType == Build.BuildTypeStyle.store || i.buildType == Build.BuildTypeStyle.service) && i.properties.category == interesting && i.isOpen;
        });
        if( searchByInterests.Count > 0 ) {
            Build buildFind = searchByInterests[UnityEngine.Random.Range(0, searchByInterests.Count)];
            targetPos = buildFind.sideWalk.transform.position;
            buy = false;
            getWayToTarget();
        } else {
            findExit();
        }
    }

    public void Initialize(Vector3 pos) {
        thisTransform.position = pos;
        anim.Stop();
        // Re-enabling the component resumes Update, which hideMe switched off.
        enabled = true;

        if (itemCloth.Length > 0) {
            for (int i = 0; i < itemCloth.Length; i++) {
                itemCloth[i].enabled = true;
            }
        }
    }


    void Update() {
        if ( found ) {
            gotoTarget();
        } else if ( entering && !buy) {
            if ( Vector3.Distance( thisTransform.position, doorBehindPosition ) > 0.2f ) {
                walkAnim();
                thisTransform.position = Vector3.MoveTowards( thisTransform.position, doorBehindPosition, Time.deltaTime * personVelocity );
            } else {
                if(haveAnimation && !anim.IsPlaying("idle")) {
                    anim.Play("idle");
                }
            }
            lookToTarget(doorBehindPosition);
        } else if (entering && buy) {
            walkAnim();
            if ( Vector3.Distance( thisTransform.position, previous ) > 0.2f ) {
                thisTransform.position = Vector3.MoveTowards( thisTransform.position, previous, Time.deltaTime * personVelocity );
                lookToTarget( previous );
            } else {
                findExit();
                entering = false;
            }
        }
    }

    private void walkAnim() {
        if ( haveAnimation && !anim.IsPlaying( "walk" ) ) {
            anim.Play( "walk" );
        }

    }
    private void gotoTarget() {
        walkAnim();

        Vector3 nextTarget = targetWay[moveNextNode];
		nextTarget.y += 0.01f;
        lookToTarget( nextTarget );

        if ( Vector3.Distance( thisTransform.position, nextTarget ) > 0.4f ) {
            thisTransform.position = Vector3.MoveTowards( thisTransform.position, nextTarget, Time.deltaTime * personVelocity );
        } else {
            // The node is looked up before the index advances, so on the final waypoint
            // buildReference belongs to the path's end node.
            PathfindingGrid nearPathGrid = _pathControl.getNode( targetWay[ moveNextNode ] );

            if ( moveNextNode<targetWay.Count-1) {
                moveNextNode += 1;
            } else {
                // With buy false, the path ends at a store sidewalk; a missing building or a
                // failed entry roll sends the person to an exit instead.
                if ( !buy ) {
                    if ( nearPathGrid.buildReference == null ) {
                        findExit();
                    } else if ( !decideEnterInHouse( nearPathGrid.buildReference ) ) {
                        findExit();
                    }
                } else {
                    found = false;
                    // With buy true, the path ended at an exit, so the client count drops and the
                    // person goes back to the pool.
                    _buildManager.removeClient();
                    hideMe();
                }
            }
        }
    }

    private void hideMe() {
        enabled = false;
        if (itemCloth.Length>0) {
            for (int i = 0; i < itemCloth.Length; i++) {
                itemCloth[i].enabled = false;
            }
        }
        anim.Stop();
        thisTransform.position = BuildManager.stackPosition;
        // Clearing the selection keeps BuildManager from holding a parked, disabled person as its
        // selected one.
        if(_buildManager.peopleSelected == this) {
            _buildManager.peopleSelected = null;
        }
    }

    private void lookToTarget( Vector3 look ) {
        Vector3 thisPosition = thisTransform.position;
        Vector3 lookOf = new Vector3( look.x, thisPosition.y, look.z );
        lookOf = lookOf - thisPosition;

        Quaternion targetDir;
        if ( lookOf != Vector3.zero ) {
            targetDir = Quaternion.LookRotation( lookOf );
        } else {
            targetDir = Quaternion.Euler( Vector3.zero );
        }
        thisTransform.rotation = Quaternion.Slerp( thisTransform.rotation, targetDir, 10f * Time.deltaTime );
    }

    private bool decideEnterInHouse( Build build ) {
        if ( build.buildType == Build.BuildTypeStyle.store || build.buildType == Build.BuildTypeStyle.service ) {
            if ( build.isOpen && build.buildStatus == Build.BuildStatusType.ready && build.clients_inside.Count < build.properties.capacity ) {
                int chanceToEnter = 40;
                if(interesting == build.properties.category) {
                    chanceToEnter = 85;
                }
                if ( !buy ) { // if people have no interested to buy something
                    chanceToEnter += 10;
                } else {
                    chanceToEnter -= 30;
                }
                // Random.Range with ints excludes 100, so maybeEnter is 1–99. A matching category
                // gives 85, plus 10 when buy is false, so 1–94 enter (94 of 99); an unmatched
                // building while buying gives 40 − 30 = 10, so 9 of 99.
                int maybeEnter = UnityEngine.Random.Range( 1, 100 );
                if ( maybeEnter < chanceToEnter ) {
                    enterInStore( build );
                    return true;
                }
            }
        }
        return false;
    }

    private void findExit() {
        moveNextNode = 0;
        // Any exit is drawn at random with no distance check, and buy is set so that arriving
        // there hides the person.
        buy = true;
        Vector2 way = _buildManager.peopleWays[UnityEngine.Random.Range(0, _buildManager.peopleWays.Length)];
        settingTarget( (int)way.x, (int)way.y );
    }

    private void enterInStore( Build store ) {
        storeToEnter = store;
        doorBehindPosition = storeToEnter.doorBehind.position;
        // The Contains check keeps a repeat entry from adding the person to clients_inside twice.
        if ( !storeToEnter.clients_inside.Contains(this) ) {
            storeToEnter.clients_inside.Add( this );
        }
        entering = true;
        
        // previous stores the spot outside the store to walk back to, and clearing found hands
        // Update over to the entering branches.
        previous = thisTransform.position;
        found = false;
    }
    public void exitToStore() {
        buy = true;
        entering = true;
    }


    public void settingTarget( int posX, int posY) {
		PathfindingGrid target = _pathControl.getNodeGrid( posX, posY);
		targetPos = target.thisTransform.position;
        getWayToTarget();
	}

	private void getWayToTarget() {
		targetWay = _pathControl.findPath( thisTransform.position, targetPos, typeWalk, false );
		// On failure, found is cleared, and the person stands still unless an entering branch
		// applies.
		if( targetWay != null && targetWay.Count>0) {
			found = true;
			moveNextNode = 0;
		} else {
			found = false;
		}
	}
}
