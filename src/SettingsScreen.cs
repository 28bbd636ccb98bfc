/*
 * The settings screen. It holds the sound effect and music toggles, and links to licences and the
 * privacy policy. Opening it syncs the toggle icons from SoundManager's stored settings. Closing
 * it returns to the main menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsScreen : UiScreen
{
    public static SettingsScreen inst;

    [Header("Sfx")]
    [SerializeField]
    [Space(20)]
    private Image sfxButton;
    [SerializeField]
    private Sprite sfxButtonOn;
    [SerializeField]
    private Sprite sfxButtonOff;

    [SerializeField]
    [Header("Music")]
    private Image musicButton;
    [SerializeField]
    private Sprite musicButtonOn;
    [SerializeField]
    private Sprite musicButtonOff;



    private void Awake()
    {
        inst = this;
    }

    public void closeBtn()
    {
        MenuSfx.inst.playCloseWindowSfx();
        // The menu is reopened here, because MenuScreen is closed when this screen opens.
        close();
        MenuScreen.inst.open();
    }

	public void restorePurchasesBtn()
	{
        MenuSfx.inst.playButtonSfx();
	}

	public void licensesBtn()
	{
        MenuSfx.inst.playButtonSfx();
        // The licences panel opens on top, and this screen stays open beneath it.
        LicencesScreen.inst.open();
	}

	public void removeAdsBtn()
	{
        MenuSfx.inst.playButtonSfx();
	}
	public void privacyPolicyBtn()
	{
        MenuSfx.inst.playButtonSfx();
        Application.OpenURL("https://sampledev.example/privacy.txt");
	}


    public void switchSfxBtn()
	{
        // The switch flips the stored value, and the icon is then read back from it, so the icon
        // always matches what was saved.
        SoundManager.inst.SwitchSfx();
        sfxButton.sprite = SoundManager.inst.SoundsActivated ? sfxButtonOn : sfxButtonOff;
        MenuSfx.inst.playButtonSfx();
    }
    public void switchMusicBtn()
	{
        SoundManager.inst.SwitchMusic();
        musicButton.sprite = SoundManager.inst.MusicActivated ? musicButtonOn : musicButtonOff;
        MenuSfx.inst.playButtonSfx();
    }

	public override void open()
	{
        // The icons are synced on every open, because the pause screen can change the same
        // settings.
        sfxButton.sprite = SoundManager.inst.SoundsActivated ? sfxButtonOn : sfxButtonOff;
        musicButton.sprite = SoundManager.inst.MusicActivated ? musicButtonOn : musicButtonOff;
        base.open();
	}
}
