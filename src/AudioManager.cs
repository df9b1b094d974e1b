/*
 * Plays one-shot sound effects: playFx maps each FxType to the AudioClip assigned in the Inspector
 * and plays it through one shared AudioSource at the global SFX volume. Vehicle reaches it through
 * GetComponent on the object that holds BuildManager.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	public AudioSource sourceOfAudio;
    public AudioClip moneyCollect;
    public AudioClip startConstruction;
	public AudioClip startReform;
    public AudioClip clickButton;
    public AudioClip warning1;
    public AudioClip warning2;
    public AudioClip warning3;
    public AudioClip removeMoney;
    public AudioClip bus;
    public AudioClip complete1;
    public AudioClip complete2;
    public AudioClip wages;
    public AudioClip events1;
    public AudioClip removeBuild;
    public AudioClip completeMission;
    public AudioClip holiday;

    /// <summary>
    /// Each member has an explicit integer, so reordering the list changes no values; the numbering
    /// doesn't follow field order (removeMoney is 6, warning2 is 7).
    /// </summary>
    public enum FxType {
        moneyCollect = 1,
		startConstruction = 2,
		startReform = 3,
        clickButton = 4,
        warning1 = 5,
        removeMoney = 6,
        warning2 = 7,
        bus = 8,
        complete1 = 9,
        wages = 10,
        events1 = 11,
        warning3 = 12,
        removeBuild = 13,
        complete2 = 14,
        completeMission = 15,
        holiday = 16
    }

    /// <summary>
    /// A value with no case, such as a cast 0, falls through the switch and plays nothing.
    /// </summary>
    public void playFx(FxType type) {
        switch (type) {
            case FxType.moneyCollect:
                playSound(moneyCollect);
                break;
            case FxType.clickButton:
                playSound(clickButton);
                break;
            case FxType.startConstruction:
                playSound(startConstruction);
                break;
            case FxType.startReform:
                playSound(startReform);
                break;
            case FxType.warning1:
                playSound(warning1);
                break;
            case FxType.removeMoney:
                playSound(removeMoney);
                break;
            case FxType.warning2:
                playSound(warning2);
                break;
            case FxType.bus:
                playSound(bus);
                break;
            case FxType.complete1:
                playSound(complete1);
                break;
            case FxType.wages:
                playSound(wages);
                break;
            case FxType.events1:
                playSound(events1);
                break;
            case FxType.warning3:
                playSound(warning3);
                break;
            case FxType.removeBuild:
                playSound(removeBuild);
                break;
            case FxType.complete2:
                playSound(complete2);
                break;
            case FxType.completeMission:
                playSound(completeMission);
                break;
            case FxType.holiday:
                playSound(holiday);
                break;
        }
    }
    private void playSound(AudioClip clip) {
        // The setting is on a 0–100 scale and becomes a 0–1 gain: 80 gives 0.8, while 150 would
        // give 1.5 and be clamped to 1.
        float volume = (MainGame.defaultSfxVolume / 100f);
        volume = Mathf.Clamp01( volume );
        // PlayOneShot lets overlapping effects layer on the one source instead of cutting each
        // other off.
        sourceOfAudio.PlayOneShot(clip, volume);
    }
}
