/*
 * Draws the in-game interface with Unity's immediate-mode GUI on every OnGUI pass: a money and
 * date line, the latest chat lines, a bottom menu bar, the panel of the selected build, and the
 * first alert in a queue. All rects are rebuilt on each pass from the current screen size through
 * the eW and eH scaling. The buttons mostly hand their work to the GameManager, BuildManager,
 * ConstructManager and ResearchManager, which Awake fetches from this same GameObject.
 * mouseOrTouchPermission tells callers whether the pointer is free for the world: it is not while
 * any alert is queued, or while the pointer is over the bar or over the open build panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game interface: the alert box, the chat lines, the menu bar and the panel of the
/// selected build. Rects are scaled with eW and eH.
/// </summary>
public class UserInterface : MonoBehaviour
{
	public class Alert
	{
		public delegate void confirmClick ();
		public event confirmClick clickedConfirm;
		public string text;

		/// <summary>
		/// type is accepted but not stored, so every alert draws the same yes/no box.
		/// </summary>
		public Alert (string text, int type)
		{
			this.text = text;
		}

		public void confirm ()
		{
			// An alert with no subscriber does nothing when confirmed.
			if (clickedConfirm != null) {
				clickedConfirm ();
			}
		}
	}

	/// <summary>
	/// layout rebuilds this rect on every pass, so any value set from outside is overwritten.
	/// </summary>
	public Rect rectMenuBarGroup;
	/// <summary>
	/// The cap on chat history: with 5, adding a sixth line drops the oldest.
	/// </summary>
	public int chatLines = 5;
	/// <summary>
	/// The value handed to callCollectStart when Collect is pressed.
	/// </summary>
	public int collectTime = 10;

	private List<Alert> alerts = new List<Alert> ();
	private List<string> chats = new List<string> ();
	private bool showBuildPanel;
	// The frame in which the build panel or an alert appeared: its buttons ignore that frame's press.
	private int shownFrame = -1;
	private Rect rectBuildPanel;
	private Rect rectAlert;

	private GameManager _gameManager;
	private BuildManager _buildManager;
	private ConstructManager _constructManager;
	private ResearchManager _researchManager;

	void Awake ()
	{
		_gameManager = GetComponent<GameManager> ();
		_buildManager = GetComponent<BuildManager> ();
		_constructManager = GetComponent<ConstructManager> ();
		_researchManager = GetComponent<ResearchManager> ();
		// Laid out here as well as in OnGUI, so mouseOrTouchPermission has rects before the first
		// GUI pass.
		layout ();
	}

	private void layout ()
	{
		// A full-width band at the bottom: if eH(130) is h, the bar runs from Screen.height - h
		// down to the bottom edge.
		rectMenuBarGroup = new Rect (0, Screen.height - eH (130), Screen.width, eH (130));
		rectBuildPanel = new Rect (Screen.width - eW (300), eH (10), eW (290), eH (250));
		// Centred box: half of eW(500) to the left of the middle and half of eH(200) above it.
		rectAlert = new Rect (Screen.width / 2 - eW (250), Screen.height / 2 - eH (100), eW (500), eH (200));
	}

	public float eW (float val)
	{
		return TextureUtils.eW (val);
	}

	public float eH (float val)
	{
		return TextureUtils.eH (val);
	}

	public void addAlert (string text)
	{
		// The 1 is passed to Alert, which does not keep it.
		addAlert (new Alert (text, 1));
	}

	// Alerts queue; the first one shows until it is answered.
	public void addAlert (Alert alert)
	{
		alerts.Add (alert);
		// Buttons are disabled for this frame, so the press that raised the alert cannot also
		// answer it.
		shownFrame = Time.frameCount;
	}

	public void addChatWarning (string text, int type)
	{
		// type is not used. The list stays at chatLines entries by dropping index 0.
		chats.Add (text);
		if (chats.Count > chatLines) {
			chats.RemoveAt (0);
		}
	}

	/// <summary>
	/// False while an alert shows or the pointer is on the interface.
	/// </summary>
	public bool mouseOrTouchPermission ()
	{
		if (alerts.Count > 0) {
			return false;
		}

		// Input counts y upward from the bottom, while GUI rects count it downward. With a screen
		// 1080 high, mouse y 100 becomes 980.
		Vector2 pointer = new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		// In mobile input style, the first touch, when there is one, replaces the mouse position.
		if (_gameManager.inputType == GameManager.InputStyleType.mobile && Input.touchCount > 0) {
			pointer = new Vector2 (Input.GetTouch (0).position.x, Screen.height - Input.GetTouch (0).position.y);
		}

		if (rectMenuBarGroup.Contains (pointer)) {
			return false;
		}
		// The panel area blocks the pointer only while the panel is actually drawn.
		if (buildPanelOpen () && rectBuildPanel.Contains (pointer)) {
			return false;
		}
		return true;
	}

	public void buildOnSelectedEvent ()
	{
		showBuildPanel = true;
		shownFrame = Time.frameCount;
	}

	private bool buildPanelOpen ()
	{
		// The panel hides as soon as the player status leaves build_select or the selection is
		// cleared, even though showBuildPanel stays true.
		return showBuildPanel && _gameManager.playerStatus == GameManager.PlayerStatusType.build_select && _buildManager.buildSelected != null;
	}

	void OnGUI ()
	{
		// Recomputed on every pass so that changes to the screen size take effect.
		layout ();
		// The locale weekday and month arrays start at 0, while TimerManager counts them from 1,
		// hence the -1 in the date line.
		Language.GamePlay locale = MainGame.locale.gameplay;

		// money and date
		GUI.Label (new Rect (eW (10), eH (10), eW (400), eH (25)), locale.general.money_symbol + MainGame.globalMoney + "  " + TimerManager.hour + ":00 " + locale.general.weekday [TimerManager.weekday - 1] + " " + TimerManager.day + " " + locale.general.months [TimerManager.month - 1] + " " + TimerManager.year);

		// chats
		for (int i = 0; i < chats.Count; i++) {
			// One row per chat line, 25 scaled units apart, starting at 40.
			GUI.Label (new Rect (eW (10), eH (40 + i * 25), eW (600), eH (25)), chats [i]);
		}

		drawMenuBar (locale);

		// IMGUI draws in call order, so the alert below is drawn on top of the bar and the panel.
		if (buildPanelOpen ()) {
			drawBuildPanel (locale);
		}

		// alert box
		if (alerts.Count > 0) {
			// Only the head of the queue shows; the next alert appears once this one is answered.
			Alert alert = alerts [0];
			GUI.Box (rectAlert, alert.text);
			GUI.enabled = Time.frameCount != shownFrame;
			if (GUI.Button (new Rect (rectAlert.x + eW (60), rectAlert.y + eH (140), eW (150), eH (40)), locale.menus.general.yes)) {
				// The alert is removed before its handler runs, so an alert the handler queues
				// lands behind an empty slot, not behind this one.
				alerts.Remove (alert);
				alert.confirm ();
			}
			if (GUI.Button (new Rect (rectAlert.x + eW (290), rectAlert.y + eH (140), eW (150), eH (40)), locale.menus.general.no)) {
				// No drops the alert without raising clickedConfirm.
				alerts.Remove (alert);
			}
			GUI.enabled = true;
		}
	}

	private bool barButton (int row, int column, string text)
	{
		// Bar grid of 128-unit columns and 31-unit rows, inset by 5. For example, row 1, column 2
		// sits at eW(261), bar y + eH(36).
		return GUI.Button (new Rect (eW (5 + column * 128), rectMenuBarGroup.y + eH (5 + row * 31), eW (124), eH (28)), text);
	}

	private void drawMenuBar (Language.GamePlay locale)
	{
		// The enabled flag set next also governs the Save, bank and research buttons.
		GUI.Box (rectMenuBarGroup, "");
		// Buttons answer only while no alert shows.
		GUI.enabled = alerts.Count == 0;

		// build mode
		if (_gameManager.playerStatus == GameManager.PlayerStatusType.building) {
			// In building mode the row of builds gives way to Cancel and, on mobile only, a Build
			// button that places by touch.
			if (barButton (0, 0, locale.menus.general.cancel)) {
				_constructManager.stopConstruct ();
			}
			if (_gameManager.inputType == GameManager.InputStyleType.mobile && barButton (0, 1, locale.menus.general.build)) {
				_constructManager.constructByTouch ();
			}
		} else {
			// One counter runs through all three lists, so their buttons share row 0 from left to
			// right. Names for all three are looked up in the stores table.
			int column = 0;
			foreach (Build store in _constructManager.stores) {
				buildButton (column++, store, locale.general.builds.stores [store.properties.id]);
			}
			foreach (Build environment in _constructManager.environment) {
				buildButton (column++, environment, locale.general.builds.stores [environment.properties.id]);
			}
			foreach (Build service in _constructManager.services) {
				buildButton (column++, service, locale.general.builds.stores [service.properties.id]);
			}
		}

		// save and bank
		if (barButton (1, 0, MainGame.locale.mainmenu.general.save)) {
			_gameManager.saveCall ();
		}
		// While a loan is collected, a label takes the place of the bank offers.
		if (_researchManager.lendingCollected) {
			GUI.Label (new Rect (eW (133), rectMenuBarGroup.y + eH (36), eW (300), eH (28)), locale.menus.boxes.lending_inprogress);
		} else {
			// One offer button per entry, starting in column 1 next to Save.
			for (int i = 0; i < _researchManager.lendingOptions.Length; i++) {
				if (barButton (1, 1 + i, locale.menus.boxes.bank + " " + locale.general.money_symbol + _researchManager.lendingOptions [i])) {
					lendingAlert (i, locale);
				}
			}
		}

		// research
		for (int i = 0; i < _researchManager.precreated.Count; i++) {
			ResearchManager.Research research = _researchManager.precreated [i];
			// State 1 shows the name as a plain label. State 2 labels the button as researching,
			// and any other value shows the cost.
			int state = _researchManager.findResearch (research);
			string name = locale.general.researches [research.id];
			if (state == 1) {
				GUI.Label (new Rect (eW (5 + i * 128), rectMenuBarGroup.y + eH (67), eW (124), eH (28)), name);
			} else if (barButton (2, i, name + ": " + (state == 2 ? locale.menus.boxes.researching : locale.menus.boxes.research + " " + locale.general.money_symbol + research.cost))) {
				_researchManager.startResearch (research);
			}
		}

		// missions
		string missions = locale.menus.boxes.missions + ": ";
		// With no missions a placeholder follows the prefix; otherwise each id's name is followed
		// by "; ".
		if (_researchManager.listShowMissons.Count == 0) {
			missions += locale.menus.boxes.nomissions;
		}
		foreach (int id in _researchManager.listShowMissons) {
			missions += locale.general.missions [id] + "; ";
		}
		GUI.Label (new Rect (eW (5), rectMenuBarGroup.y + eH (98), Screen.width, eH (28)), missions);

		// Reset so that later GUI calls are not left disabled.
		GUI.enabled = true;
	}

	private void buildButton (int column, Build build, string name)
	{
		if (barButton (0, column, name + " " + MainGame.locale.gameplay.general.money_symbol + build.properties.cost)) {
			// Switching the status makes the next pass draw the Cancel bar instead of the build
			// row.
			_constructManager.buildData = build;
			_gameManager.playerStatus = GameManager.PlayerStatusType.building;
		}
	}

	private void lendingAlert (int key, Language.GamePlay locale)
	{
		// Runs before the text is built, and the text then reads lendingDayPay and
		// lendingMonthPay.
		_researchManager.simulateLending (key);
		Alert alert = new Alert (locale.menus.boxes.bank + ": " + locale.general.money_symbol + _researchManager.lendingOptions [key] + ", " + locale.menus.boxes.period + " " + _researchManager.lendingDayPay + " " + locale.general.months [_researchManager.lendingMonthPay - 1], 0);
		// Only Yes signs the loan; No discards the offer.
		alert.clickedConfirm += new Alert.confirmClick (_researchManager.contractLending);
		addAlert (alert);
	}

	private void drawBuildPanel (Language.GamePlay locale)
	{
		Build build = _buildManager.buildSelected;
		Rect r = rectBuildPanel;
		// Disabled while an alert is queued and during the frame the panel opened, so the click
		// that selected the build does not press a button.
		GUI.enabled = alerts.Count == 0 && Time.frameCount != shownFrame;

		GUI.Box (r, locale.general.builds.stores [build.properties.id] + " - " + locale.general.buildstatus [(int)build.buildStatus]);

		// Environment builds get only the status header and the exit button.
		if (build.buildType != Build.BuildTypeStyle.environment) {
			GUI.Label (new Rect (r.x + eW (10), r.y + eH (25), eW (270), eH (25)), locale.menus.general.employees + ": " + build.employeesHided + "  " + locale.menus.general.stock + ": " + build.stock + "  " + locale.general.money_symbol + build.vault + "  " + locale.menus.general.conservation + ": " + build.conservation);
			if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (55), eW (270), eH (28)), build.isCollecting ? locale.menus.build_mode.collecting : locale.menus.build_mode.collect)) {
				build.callCollectStart (collectTime);
			}
			if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (88), eW (270), eH (28)), build.isHiring ? locale.menus.build_mode.hiring : locale.menus.build_mode.hire)) {
				build.callHideEmployeeStart ();
			}
			if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (121), eW (270), eH (28)), build.isRestocking ? locale.menus.build_mode.restocking : locale.menus.build_mode.restock)) {
				build.callRestockStart ();
			}
			// The click is consumed even when there are no employees; the count only drops while
			// above zero, and each firing is added to firedEmployeesInWeek.
			if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (154), eW (270), eH (28)), locale.menus.boxes.fire_employee) && build.employeesHided > 0) {
				build.employeesHided--;
				_buildManager.firedEmployeesInWeek++;
			}
			// A reform starts only from the ready status; in any other status the button does
			// nothing.
			if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (187), eW (270), eH (28)), build.buildStatus == Build.BuildStatusType.reform ? locale.menus.build_mode.reforming : locale.menus.build_mode.reform) && build.buildStatus == Build.BuildStatusType.ready) {
				build.callToReformInStart ();
			}
		}
		if (GUI.Button (new Rect (r.x + eW (10), r.y + eH (220), eW (270), eH (28)), locale.menus.boxes.exit_menu)) {
			// The flag is cleared as well, so a later selection must call buildOnSelectedEvent
			// again to reopen the panel.
			showBuildPanel = false;
			_buildManager.deselectBuild ();
		}
		GUI.enabled = true;
	}
}
