/*
 * Drives random store incidents, riots and holiday bonuses from the game clock's day and hour
 * events. On a day change with at least two builds, it alternates between picking a target day one
 * to three days ahead and, when that day arrives, choosing an hour from 2 to 22. At that hour a
 * random ready store may be robbed or set on fire depending on the hour, its vault and its
 * security; otherwise a thief spawns on a random pedestrian route. Riots spawn six rioters one
 * second apart and end when removeRiotman has counted them back to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour
{

	//public variables
	public List<LogEvents> logEvents = new List<LogEvents> ();
	public bool waitForSetDay = true;
	
	//private varibles
	private BuildManager _buildManager;
	private AudioManager _audioManager;
	private PathfindingControl _pathControl;
	private UserInterface _userInterface;
	private int riotCounter;
	public Npcs ladrao;
	public Npcs riotmans;

	//bool test to event this day
	public bool thisDayHaveEvent;
	//time test to event this day
	public int nextDayToEvent;
	//hour generated in day event
	public int hourToEvent;

	void Start() {
		// A state with no pending event, not waiting and no target day would never fire, so this
		// returns it to the day-picking phase.
		if (!thisDayHaveEvent && !waitForSetDay && nextDayToEvent == 0) {
			waitForSetDay = true;
		}
	}

	void Awake () {

		_buildManager = GetComponent<BuildManager> ();
		_audioManager = GetComponent<AudioManager> ();
		_userInterface = GetComponent<UserInterface> ();
		_pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl> ();

		//events
		CylerexActivity.addListener ("timerEventHourChange", hourEventHandler);
		CylerexActivity.addListener ("timerEventDayChange", dayEventHandler);
	
	}

	private void hourEventHandler(CylerexEvent ev) {
		// The flag stays set until the next day change picks a new target, so the incident runs
		// only at the one matching hour.
		if (thisDayHaveEvent && TimerManager.hour == hourToEvent) {
			//test
			List<Build> storesT = _buildManager.builds.FindAll (
				delegate (Build i){
					return i.buildType == Build.BuildTypeStyle.store && i.buildStatus == Build.BuildStatusType.ready;
				}
			);
			// No incident when no store is ready.
			if (storesT.Count == 0) {
				return;
			}

			//get random build
			Build storeT = storesT[ Random.Range (0, storesT.Count) ];

			//morning between s02:00 hr to 07:00 hr
			if (hourToEvent >= 2 && hourToEvent < 7) {
				// Hours 2 to 6: theft needs money in the vault and security below 3.
				if (storeT.vault > 0 && storeT.localSecurity < 3) {
					storeT.startTrief ();
					if (storeT.sideWalk != null) {
						runTriefRun (storeT.sideWalk.thisTransform.position);
					}
				} else {
					runTriefRun ();
				}
			//day between 07:00 hr and 20:00 hr
			} else if (hourToEvent >= 7 && hourToEvent < 20) {
				//start fire
				if (storeT.conservation <= 35 && storeT.localSecurity < 2) {
					storeT.startFire ();
				} else if (storeT.vault > 0 && storeT.localSecurity < 1) {
					storeT.startTrief ();
					if (storeT.sideWalk != null) {
						runTriefRun (storeT.sideWalk.thisTransform.position);
					}
				} else {
					runTriefRun ();
				}
			//night between 20:00 hr and 22:00 hr
			} else if (hourToEvent >= 20 && hourToEvent <= 22) {
				// Hours 20 to 22 close the range, so every generated hour lands in one band.
				if (storeT.vault > 0 && storeT.localSecurity < 1) {
					storeT.startTrief ();
					if (storeT.sideWalk != null) {
						runTriefRun (storeT.sideWalk.thisTransform.position);
					}
				} else {
					runTriefRun ();
				}
			}
		}
	}

	public void generateRiot() {
		if (!_buildManager.inRiot && !_buildManager.riotInWeek) {
			_userInterface.addAlert (MainGame.locale.gameplay.general.alerts[ 2 ]);
			// Both flags are set before spawning, so repeated calls during a riot or in the same
			// week do nothing.
			_buildManager.inRiot = true;
			_buildManager.riotInWeek = true;
			StartCoroutine ("putRiotInScreen");
		}
	}

	private IEnumerator putRiotInScreen() {
		Vector2 posGrid = _buildManager.peopleWays[ Random.Range (0, _buildManager.peopleWays.Length) ];
		Vector3 pos = _pathControl.getNodeGrid ((int)posGrid.x, (int)posGrid.y).thisTransform.position;
		
		int riotTotal = 6;
		while(riotTotal > 0) {
			Instantiate (riotmans, pos, Quaternion.identity);
			// Each spawned rioter is counted here, and removeRiotman decrements the count.
			riotCounter++;
			riotTotal--;
			yield return new WaitForSeconds (1);
		}
		yield return null;
	}

	public void removeRiotman () {
		riotCounter--;
		if (riotCounter <= 0) {
			// Clamped at zero; the end-of-riot sound and chat message play on each call that
			// leaves the count at or below zero.
			riotCounter = 0;
			_buildManager.inRiot = false;
			_audioManager.playFx (AudioManager.FxType.complete1);
			_userInterface.addChatWarning (MainGame.locale.gameplay.general.chats[ 13 ], 2);
		}
	}

	private void runTriefRun () {
		try {
			// Picks a random pedestrian route and spawns at its grid node; a UnityException is
			// printed instead of propagated.
			Vector2 posGrid = _buildManager.peopleWays[ Random.Range (0, _buildManager.peopleWays.Length) ];
			Vector3 pos = _pathControl.getNodeGrid ((int)posGrid.x, (int)posGrid.y).thisTransform.position;
			Instantiate (ladrao, pos, Quaternion.identity);
		} catch (UnityException ex) {
			print(ex.Message);
		}
	}

	private void runTriefRun (Vector3 pos) {
		try {
			Instantiate (ladrao, pos, Quaternion.identity);
		} catch (UnityException ex) {
			print(ex.Message);
		}
	}

	private void dayEventHandler(CylerexEvent ev) {
		if (_buildManager.builds.Count >= 2) {
			if (waitForSetDay) {
				thisDayHaveEvent = false;
				waitForSetDay = false;
				//generate next day
				nextDayToEvent = TimerManager.day + Random.Range (1, 4);
				// Days past the month end wrap by absolute difference; e.g. if endMonth() returns
				// 30, day 29 plus 3 gives 32, and |30-32| = 2.
				nextDayToEvent = Mathf.Abs ((nextDayToEvent > TimerManager.endMonth ()) ? TimerManager.endMonth () - nextDayToEvent : nextDayToEvent);
			} else {
				if (TimerManager.day == nextDayToEvent) {
					thisDayHaveEvent = true;
					waitForSetDay = true;
					// Range excludes 23, giving hours 2 to 22.
					hourToEvent = Random.Range (2, 23);
				}
			}
		}

		//holiday warning
		if (_buildManager.holiday.Length > 0) {
			for (int i = 0; i < _buildManager.holiday.Length; i++) {
				// Each holiday whose warning date is today adds a named alert, grants 10000 money
				// and plays the holiday sound.
				if (_buildManager.holiday[ i ].warningMonth == TimerManager.month && 
				    _buildManager.holiday[ i ].warningDay == TimerManager.day) {
					
					System.Text.StringBuilder sb = new System.Text.StringBuilder (MainGame.locale.gameplay.general.alerts [ 11 ]);
					sb.Replace ("{holiday}", MainGame.locale.gameplay.general.holidays [ _buildManager.holiday[ i ].id ]);
					_userInterface.addAlert (new UserInterface.Alert (sb.ToString (), 3));
					MainGame.globalMoney += 10000;
					_audioManager.playFx(AudioManager.FxType.holiday);
				}
			}
		}
	}
}

//class for log event
[System.Serializable]
public class LogEvents {
	public enum logTypeEvent { fire, thief, murder, strike, famous, bigspender };
	public int idEventText;
	public string dateInGame;
	public logTypeEvent type;

	public LogEvents(int id, logTypeEvent _t, string date) {
		idEventText = id;
		dateInGame = date;
		type = _t;
	}
}
