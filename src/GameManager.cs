/*
 * Tracks the player's interaction state and the input and build modes, wires up the UserInterface
 * and SaveManager found on this object, and runs the game clock. Every secondEquivalenceHour
 * seconds Cron adds one to TimerManager.hour. With saveAutomatic on, it requests a save at hours
 * 11 and 20 unless a save is already running.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public enum PlayerStatusType
	{
		idle,
		build_select,
		building
	}

	public enum InputStyleType
	{
		desktop,
		mobile
	}

	public enum BuildStyleType
	{
		full,
		demo
	}
		
	public InputStyleType inputType = InputStyleType.desktop;
	public BuildStyleType buildType;
	private PlayerStatusType _playerStatus;
	public PlayerStatusType playerStatus {
		get {
			return _playerStatus;
		}
		set {
			_playerStatus = value;
			// Fires on every assignment of build_select, even when the state already was
			// build_select.
			if (value == PlayerStatusType.build_select) {
				_userInterface.buildOnSelectedEvent ();
			}
		}
	}
	public bool isIdle {
		get { 
			if (playerStatus == PlayerStatusType.idle) {
				return true;
			} else {
				return false;
			}
		}
	}
	UserInterface _userInterface;
	SaveManager _saveManager;
	public bool saveAutomatic = true;

	[SerializeField]
	AudioSource m_mainSoundTrack;

	void Awake ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		MainGame.loadLanguages ();
		StartCoroutine ("Cron");
		_userInterface = GetComponent<UserInterface> ();
		_saveManager = GetComponent<SaveManager> ();
		_saveManager.claimForBuidings ();
	}

	void Start ()
	{
		// Scales the soundtrack's inspector volume by a percentage, so a volume of 1.0 with the
		// default of 30 becomes 0.3.
		m_mainSoundTrack.volume *= (MainGame.defaultMusicVolume / 100f);
	}
	
	public bool isSaving() {
		return _saveManager.saving;
	}

	public void saveCall() {
		_saveManager.callSaveData();
	}
		
	IEnumerator Cron ()
	{
		while (true) {
			
			yield return new WaitForSeconds (TimerManager.secondEquivalenceHour);
			TimerManager.hour++;
			
			if (saveAutomatic) {
				if (TimerManager.hour == 11 
					|| TimerManager.hour == 20) {
					
					if (!isSaving()) {
						_saveManager.callSaveData ();
					}
				}
			}
		}	
	}
}
