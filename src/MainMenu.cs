/*
 * Draws the main menu through OnGUI in one of two modes, the main buttons or the options, and
 * draws nothing while the resolution panel is open. Start loads the config, the save list and the
 * language texts before the first menu is used. New game resets the game state, deletes the
 * profile's save, writes the slot summary and loads scene 2. Continue loads scene 2 as it is.
 */
using UnityEngine;

/// <summary>
/// The main menu: new game, continue, options (volumes, language, resolution) and exit.
/// </summary>
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Filled by Scenes.mainMenu through reflection; this object is switched on and off here.
	/// </summary>
	[SerializeField]
	GameObject m_resolutionPanel;

	private SaveManager _saveManager;
	private bool showOptions;
	private bool showResolution;
	private Rect rectMenu;

	/// <summary>
	/// Lays the menu out for the current screen; run again after each resolution change.
	/// </summary>
	public void Awake ()
	{
		TextureUtils.verifyResolution ();
		_saveManager = GetComponent<SaveManager> ();
		// The button column starts eW(200) left of the screen centre and is eW(400) wide. Each
		// button row is eH(60) further down.
		rectMenu = new Rect (Screen.width / 2 - TextureUtils.eW (200), Screen.height / 2 - TextureUtils.eH (200), TextureUtils.eW (400), TextureUtils.eH (50));
	}

	void Start ()
	{
		// The config and the save list must be read before OnGUI shows the volumes and the
		// continue slot.
		_saveManager.claimForConfig ();
		_saveManager.claimForSaveList ();
		MainGame.loadLanguages ();
	}

	public void ClosedResolutionSettings ()
	{
		m_resolutionPanel.SetActive (false);
		showResolution = false;
	}

	private bool menuButton (int row, string text)
	{
		Rect r = rectMenu;
		r.y += row * TextureUtils.eH (60);
		return GUI.Button (r, text);
	}

	void OnGUI ()
	{
		// While the resolution panel is shown no menu is drawn, and only ClosedResolutionSettings
		// brings the menu back.
		if (showResolution) {
			return;
		}
		Language.MainMenu.General locale = MainGame.locale.mainmenu.general;

		if (showOptions) {
			// The volume label sits one row above the first options button.
			GUI.Label (new Rect (rectMenu.x, rectMenu.y - TextureUtils.eH (60), rectMenu.width, rectMenu.height), locale.music + ": " + MainGame.defaultMusicVolume + "  " + locale.sfx + ": " + MainGame.defaultSfxVolume);
			if (menuButton (0, locale.music + " -")) {
				// Volumes move in steps of 10 and are clamped to 0..100, so 5 minus 10 becomes 0.
				MainGame.defaultMusicVolume = Mathf.Clamp (MainGame.defaultMusicVolume - 10, 0, 100);
			}
			if (menuButton (1, locale.music + " +")) {
				MainGame.defaultMusicVolume = Mathf.Clamp (MainGame.defaultMusicVolume + 10, 0, 100);
			}
			if (menuButton (2, locale.sfx + " -")) {
				MainGame.defaultSfxVolume = Mathf.Clamp (MainGame.defaultSfxVolume - 10, 0, 100);
			}
			if (menuButton (3, locale.sfx + " +")) {
				MainGame.defaultSfxVolume = Mathf.Clamp (MainGame.defaultSfxVolume + 10, 0, 100);
			}
			if (menuButton (4, locale.language_change)) {
				// Toggles between the two locales; any other value becomes pt_br. The texts are
				// then reloaded.
				MainGame.defaultLocale = MainGame.defaultLocale == "pt_br" ? "en_us" : "pt_br";
				MainGame.loadLanguages ();
			}
			if (menuButton (5, locale.resolution)) {
				showResolution = true;
				m_resolutionPanel.SetActive (true);
			}
			if (menuButton (6, locale.back)) {
				// The config is saved only when leaving the options through Back.
				_saveManager.callSaveConfig ();
				showOptions = false;
			}
			// Returning here keeps the main buttons from being drawn under the options.
			return;
		}

		if (menuButton (0, locale.new_game)) {
			MainGame.setDefault ();
			_saveManager.removeSaveFile (MainGame.profileSave);
			// With no save list yet, a list with one slot is made for the current profile.
			if (_saveManager.saveListData == null) {
				_saveManager.saveListData = new SaveListStatement ();
				_saveManager.saveListData.saves = new SaveListStatement.SaveItem[1];
				_saveManager.saveListData.saves [0].profile = MainGame.profileSave;
			}
			// The slot shows the new game's date and money.
			SaveListStatement.SaveItem[] saves = _saveManager.saveListData.saves;
			// Written after setDefault, so the slot shows the fresh game's date and money.
			saves [MainGame.slotSaving].day = TimerManager.day;
			saves [MainGame.slotSaving].month = TimerManager.month;
			saves [MainGame.slotSaving].year = TimerManager.year;
			saves [MainGame.slotSaving].money = MainGame.globalMoney;
			_saveManager.callSaveList ();
			Application.LoadLevel (2);
		}

		string continueText = locale.continue_game;
		// The date and money suffix appears only when the list has a slot at MainGame.slotSaving.
		if (_saveManager.saveListData != null && _saveManager.saveListData.saves != null && _saveManager.saveListData.saves.Length > MainGame.slotSaving) {
			SaveListStatement.SaveItem slot = _saveManager.saveListData.saves [MainGame.slotSaving];
			continueText += " (" + slot.day + "/" + slot.month + "/" + slot.year + " " + MainGame.locale.gameplay.general.money_symbol + slot.money + ")";
		}
		if (menuButton (1, continueText)) {
			// Continue skips setDefault and goes straight to the game scene.
			Application.LoadLevel (2);
		}
		if (menuButton (2, locale.options_game)) {
			showOptions = true;
		}
		if (menuButton (3, locale.exit_game)) {
			Application.Quit ();
		}
	}
}
