/*
 * Settings panel for resolution, windowed mode and quality level. Awake fills the dropdowns and
 * hides the panel; each OnEnable writes the localised labels, records the current screen and
 * quality, and refreshes the lists. Changes take effect as soon as a control changes; Cancel puts
 * back the recorded state and Confirm keeps the current one, and both tell the MainMenu to close
 * the panel and run its Awake again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Menu_ResolutionAndQuality : MonoBehaviour {

    [SerializeField]
    Text m_txtResolution;
    [SerializeField]
    Dropdown resolutions;
    [SerializeField]
    Text m_txtQuality;
    [SerializeField]
    Dropdown qualities;
    [SerializeField]
    Text m_txtWindowed;
    [SerializeField]
    Toggle windowed;
    [SerializeField]
    Button btnCancel;
    [SerializeField]
    Text m_txtCancel;
    [SerializeField]
    Button btnConfirm;
    [SerializeField]
    Text m_txtConfirm;

    /// <summary>
    /// OnEnable runs every time the panel is shown, and this flag makes sure the listeners are
    /// added only once instead of stacking a further copy on each showing.
    /// </summary>
    bool enableEvents = false;

    Resolution oldResolution;
    bool oldIsFullscreen;

    int OldQualitySettings;

    /// <summary>
    /// Looked up on the first OnEnable and reused after that.
    /// </summary>
    MainMenu localMainMenu;

    void Awake() {

        Refresh();

        gameObject.SetActive(false);
    }
	// Use this for initialization
	void OnEnable () {

        if (localMainMenu == null) {
            localMainMenu = FindObjectOfType<MainMenu>();
        }


        //text
        m_txtResolution.text = MainGame.locale.mainmenu.general.resolution.ToUpperInvariant();
        m_txtQuality.text = MainGame.locale.mainmenu.general.quality.ToUpperInvariant();
        m_txtWindowed.text = MainGame.locale.mainmenu.general.windowed.ToUpperInvariant();
        m_txtConfirm.text = MainGame.locale.mainmenu.general.confirm.ToUpperInvariant();
        m_txtCancel.text = MainGame.locale.mainmenu.general.cancel.ToUpperInvariant();

        //salvando para caso resetar o select ao cancelar
        oldResolution = new Resolution();
        oldResolution.width = Screen.width;
        oldResolution.height = Screen.height;
        oldIsFullscreen = Screen.fullScreen;
        OldQualitySettings = QualitySettings.GetQualityLevel();

        Refresh();
        
        windowed.isOn = !Screen.fullScreen;

        if (!enableEvents) {

            resolutions.onValueChanged.AddListener(delegate (int value) {
                // Each resolution change records the state just before it, so Cancel undoes only
                // the most recent resolution or windowed change, not every change since opening.
                oldResolution = new Resolution();
                oldResolution.width = Screen.width;
                oldResolution.height = Screen.height;
                oldIsFullscreen = Screen.fullScreen;
                
                // The dropdown index maps straight into Screen.resolutions because Refresh builds
                // the options in that same order; full screen is the inverse of the Windowed
                // toggle.
                Screen.SetResolution(Screen.resolutions[value].width, Screen.resolutions[value].height, !windowed.isOn);
        
                localMainMenu.Awake();

            });

            windowed.onValueChanged.AddListener(delegate (bool value)
            {
                oldResolution = new Resolution();
                oldResolution.width = Screen.width;
                oldResolution.height = Screen.height;

                oldIsFullscreen = Screen.fullScreen;

                // Keeps the current size and switches only between windowed and full screen.
                Screen.SetResolution(Screen.width, Screen.height, !value);

                localMainMenu.Awake();
            });

            qualities.onValueChanged.AddListener(delegate (int value) {

                OldQualitySettings = QualitySettings.GetQualityLevel();
                // The dropdown index is used directly as the quality level, so the six names
                // listed in Refresh line up with the project's quality levels by position.
                QualitySettings.SetQualityLevel(value);

                localMainMenu.Awake();
            });

            btnCancel.onClick.AddListener(delegate {

                Screen.SetResolution(oldResolution.width, oldResolution.height, oldIsFullscreen);
                QualitySettings.SetQualityLevel(OldQualitySettings);

                localMainMenu.ClosedResolutionSettings();
                localMainMenu.Awake();


            });

            btnConfirm.onClick.AddListener(delegate {

                localMainMenu.ClosedResolutionSettings();
                localMainMenu.Awake();
            });

            enableEvents = true;
        }
    }

    void Refresh() {
        resolutions.ClearOptions();
        List<string> res = new List<string>();

        int index = 0;
        // Selects the entry whose size matches the current screen; if none match, index stays 0,
        // and if several match (the same size at different refresh rates) the last one wins.
        for (int i = 0; i < Screen.resolutions.Length; i++) {
            if (Screen.resolutions[i].width == Screen.width && Screen.resolutions[i].height == Screen.height) {
                index = i;
            }
            // Labels are width and height joined by an x, e.g. 1920x1080.
            res.Add(Screen.resolutions[i].width + "x" + Screen.resolutions[i].height);
        }
        resolutions.AddOptions(res);
        resolutions.value = index;

        qualities.ClearOptions();
        List<string> qua;
        qua = new List<string> {
            "Fastest",
            "Fast",
            "Simple",
            "Good",
            "Beautiful",
            "Fantastic"
        };

        qualities.AddOptions(qua);

        // Shows the active quality level, which picks the name at that position in the list above.
        qualities.value = QualitySettings.GetQualityLevel();
        
    }
}
