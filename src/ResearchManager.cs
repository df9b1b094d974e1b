/*
 * Manages timed research, missions and a single bank loan. A research goes from unknown
 * (findResearch 0) to in progress (2) while startResearchProgress waits timeToComplete seconds,
 * then to finished (1). A mission is announced once when money or the completed-build count
 * reaches showNumber, and completes when money or a built id meets its need. Money missions are
 * rechecked on every moneyChange event. A loan adds money and uses up bank credit, and is repaid
 * with 5% interest when a day change hits the due date.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResearchManager : MonoBehaviour
{
	[System.Serializable]
	public class Research
	{
		public int id;
		/// <summary>
		/// -1 means no prerequisite; otherwise the research with this id must be finished first.
		/// </summary>
		public int need_id = -1;
		public int cost;
		public int timeToComplete;
		public float timeStarted = 0;
		public Texture2D icon;
		[Range(0,1)]
		public int type;
		public bool needBuilds = false;
		public int buildQtd = 0;
	}

	[System.Serializable]
	public class Missions
	{
		public enum MissionType {
			build,
			money
		}

		/// <summary>
		/// _type is cast to MissionType, so 0 gives build and 1 gives money.
		/// </summary>
		public Missions (int _type, int _need, int _reward)
		{
			type = (MissionType)_type;
			need = _need;
			reward = _reward;
		}

		public int id;
		public MissionType type;
		public int need;
		public MissionType showType;
		public int showNumber;

		public int reward;
		public Achievements.Achievement SteamAchievement;
	}

	public List<Research> researches = new List<Research>();
	public List<Research> progress = new List<Research>();

	public List<Missions> listOfMissions = new List<Missions>();
	public List<int> listShowMissons = new List<int>();
	public List<int> listCompletedMissons = new List<int>();
	public List<Research> precreated;
	BuildManager _buildManager;
	AudioManager _audioManager;
	UserInterface _userInterface;
	
	// Use this for initialization
	void Awake ()
	{
		_buildManager = GetComponent<BuildManager> ();
		_audioManager = GetComponent<AudioManager> ();
		_userInterface = GetComponent<UserInterface> ();
		CylerexActivity.addListener ("moneyChange", checkForMoneyMission);
		CylerexActivity.addListener ("timerEventDayChange", checkDayForLending);
	}

	void Start() {
		checkForBuildConstruct (-1);
		checkForMoneyMission (new CylerexEvent ("moneyChange"));
	}
	
	public int findResearch (int id)
	{
		if (progress.Exists (delegate(Research i) {
			return i.id == id;
		}))
			return 2;
		
		if (researches.Exists (delegate(Research i) {
			return i.id == id;
		}))
			return 1;
		
		return 0;
	}

	/// <summary>
	/// Matches by reference, unlike the id overload, so a different Research object with the same
	/// id is not found.
	/// </summary>
	public int findResearch (Research research)
	{
		if (progress.Contains (research))
			return 2;
		
		if (researches.Contains (research))
			return 1;
		
		return 0;
	}

	public void startResearch (Research research)
	{
		if (findResearch (research) == 0) {
			// Reads as (has a prerequisite and it is finished) or (has no prerequisite), so a
			// prerequisite still in progress blocks the start.
			if (research.need_id > -1 && findResearch (research.need_id) == 1 || research.need_id < 0) {
				// The cost is taken with no balance check, and a decrease raises no moneyChange
				// event.
				MainGame.globalMoney -= research.cost;
				research.timeStarted = Time.time;
				StartCoroutine ("startResearchProgress", research);
			}
		}
	}

	/// <summary>
	/// Starts the timer with no prerequisite check, no charge, and timeStarted left unchanged.
	/// </summary>
	public void startResearchInitial (Research research)
	{		
		StartCoroutine ("startResearchProgress", research);
	}

	public void checkForMoneyMission (CylerexEvent ev)
	{
		int money = MainGame.globalMoney;
		List<Missions> result = listOfMissions.FindAll (delegate(Missions i) {
			return i.type == Missions.MissionType.money && money >= i.need;
		});
		List<Missions> notify = listOfMissions.FindAll (delegate(Missions i) {
			return i.showType == Missions.MissionType.money && money >= i.showNumber;
		});

		if (notify.Count > 0) {
			for (int i = 0; i < notify.Count; i++) {
				// A mission is announced only once, and never after it has been completed.
				if (!listShowMissons.Contains (notify [i].id) && !listCompletedMissons.Contains (notify [i].id)) {
					listShowMissons.Add (notify [i].id);
					_userInterface.addChatWarning (MainGame.locale.gameplay.general.chats [20], 3);
				}
			}
		}

		if (result.Count > 0) {
			for (int i = 0; i < result.Count; i++) {
				if (!listCompletedMissons.Contains (result [i].id)) {
					completeMission (result [i].id);
				}
			}
		}
	}

	public void completeMission (int id)
	{		
		// The id is recorded before the reward is added because the reward raises moneyChange, and
		// the money check that listens for it must already see this mission as completed.
		listCompletedMissons.Add (id);
		// Missions are looked up by position, so each mission's id must equal its index in
		// listOfMissions.
		MainGame.globalMoney += listOfMissions [id].reward;
		listShowMissons.RemoveAll (delegate (int obj) {
			return obj == id;
		});
		if(listOfMissions [id].SteamAchievement != Achievements.Achievement.ACH_NONE) {
			Achievements.singleton.UnlockAchievement(listOfMissions [id].SteamAchievement);
		}
		_audioManager.playFx (AudioManager.FxType.moneyCollect);
		_audioManager.playFx (AudioManager.FxType.completeMission);
		_userInterface.addChatWarning (MainGame.locale.gameplay.general.chats [21] + listOfMissions [id].reward, 5);
	}

	IEnumerator sustWarning ()
	{
		yield return new WaitForSeconds (5);
		_userInterface.addAlert (new UserInterface.Alert (MainGame.locale.gameplay.general.alerts [7], 2));
	}

	IEnumerator sustEnemyWarning ()
	{
		yield return new WaitForSeconds (7);
		_userInterface.addAlert (MainGame.locale.gameplay.general.alerts [16]);
	}

	public void checkForBuildConstruct (int buildId)
	{
		// Passing -1, as Start does, skips these delayed alerts and only re-evaluates the lists. A
		// build count of exactly 4 starts an alert after 5 seconds, and a count of exactly 1
		// starts one after 7 seconds.
		if (_buildManager.builds.Count == 4 && buildId != -1) {
			StartCoroutine ("sustWarning");
		} else if (_buildManager.builds.Count == 1 && buildId != -1) {
			StartCoroutine ("sustEnemyWarning");
		}

		List<Missions> result = listOfMissions.FindAll (delegate(Missions i) {
			// Build missions complete only when their need exactly matches the built id, not when
			// a count is reached.
			return i.type == Missions.MissionType.build && i.need == buildId;
		});
		List<Missions> notify = listOfMissions.FindAll (delegate(Missions i) {
			return i.showType == Missions.MissionType.build && _buildManager.buildCompleted >= i.showNumber;
		});

		if (notify.Count > 0) {
			for (int i = 0; i < notify.Count; i++) {
				if (!listShowMissons.Contains (notify [i].id) && !listCompletedMissons.Contains (notify [i].id)) {
					listShowMissons.Add (notify [i].id);
					_userInterface.addChatWarning (MainGame.locale.gameplay.general.chats [20], 3);
				}
			}
		}

		if (result.Count > 0) {
			for (int i = 0; i < result.Count; i++) {
				if (!listCompletedMissons.Contains (result [i].id)) {
					completeMission (result [i].id);
				}
			}
		}
	}

	/// <summary>
	/// True while a loan is outstanding, and it blocks a second loan until repayment.
	/// </summary>
	public bool lendingCollected = false;
	public int lendingValue = 0;
	public int lendingMonthPay = 0;
	public int lendingDayPay = 0;
	/// <summary>
	/// Option key stored by simulateLending and used by contractLending.
	/// </summary>
	public int cacheLandingOption = 0;
	public int[] lendingOptions;

	public void checkDayForLending (CylerexEvent ev)
	{
		if (lendingCollected) {
			if (TimerManager.day == lendingDayPay && TimerManager.month == lendingMonthPay) {
				// Repays principal plus 5%, rounded: a 2500 loan costs 2625, and a 333 loan costs
				// 349.65, which rounds to 350.
				int payValue = Mathf.RoundToInt (lendingValue + (lendingValue * 0.05f));
				MainGame.globalMoney -= payValue;
				_userInterface.addChatWarning (MainGame.locale.gameplay.general.chats [19] + payValue, 3);
				_audioManager.playFx(AudioManager.FxType.wages);
				lendingCollected = false;
			}
		}
	}

	IEnumerator startResearchProgress (Research research)
	{
		// While the research is in progress, findResearch reports 2, so startResearch will not
		// start it again.
		progress.Add (research);
		yield return new WaitForSeconds (research.timeToComplete);
		progress.Remove (research);
		researches.Add (research);
		yield return null;
	}

	public void simulateLending (int key)
	{	
		// The due date is 30 days ahead. With day 20 and a 30-day month it becomes day 20 of the
		// next month, and December wraps to month 1. The due day is at most the length of its
		// month: a loan taken on 31 January 2016 falls due on 29 February.
		lendingDayPay = TimerManager.day + 30;
		lendingMonthPay = TimerManager.month;
		if (lendingDayPay > TimerManager.endMonth()) {
			lendingDayPay = lendingDayPay - TimerManager.endMonth ();
			lendingMonthPay += 1;
			if (lendingMonthPay > 12) {
				lendingMonthPay = 1;
			}
			lendingDayPay = System.Math.Min (lendingDayPay, System.DateTime.DaysInMonth (TimerManager.year, lendingMonthPay));
		}
		// simulateLending can run without a loan being taken; getSomeValue calls it again, so the
		// due date counts from the day the loan is contracted.
		cacheLandingOption = key;
	}

	public void contractLending() {
		getSomeValue (cacheLandingOption);
	}

	public void getSomeValue (int key)
	{

		// key must index lendingOptions. A loan needs no open loan and enough bank credit, so a
		// 1000 option with 800 credit is refused.
		if (!lendingCollected && _buildManager.creditsBank >= lendingOptions [key]) {
			MainGame.globalMoney += lendingOptions [key];
			lendingCollected = true;
			simulateLending (key);
			lendingValue = lendingOptions [key];
			_buildManager.creditsBank -= lendingOptions [key];
			_audioManager.playFx (AudioManager.FxType.moneyCollect);
			_userInterface.addChatWarning ("$" + lendingOptions [key] + MainGame.locale.gameplay.general.chats [8] + MainGame.locale.gameplay.menus.boxes.bank, 0);
		}
	}
}
