/*
 * The pause overlay. It mirrors the in-game bars and numbers, and holds the sound effect and music
 * toggles. Opening it syncs the toggle icons and pauses the game. Closing it unpauses. The close
 * button returns to the game screen. The home button unpauses and reloads the scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseScreen : UiScreen
{
    public static PauseScreen inst;

    public Image waveBar;
    public Image healthBar;

    public TMP_Text coinsAmountText;
    public TMP_Text levelNumberText;
    public TMP_Text waveNumberText;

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

	private void Update()
	{
        // The values are pulled every frame only while the screen is open.
        if (!isOpen) return;

        waveBar.fillAmount = WaveManager.inst.Progress01;
        healthBar.fillAmount = Player.inst.HealthPercentage;

        waveNumberText.text = LevelGenerator.inst.WaveNumber.ToString("0");
        levelNumberText.text = LevelGenerator.inst.CurrentLevelNumber.ToString("0");
		coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
    }

	public override void open()
	{
		// The icons are synced from the stored settings on each open, because they can change on
		// the settings screen while this one is hidden.
		sfxButton.sprite = SoundManager.inst.SoundsActivated ? sfxButtonOn : sfxButtonOff;
		musicButton.sprite = SoundManager.inst.MusicActivated ? musicButtonOn : musicButtonOff;

		base.open();
		// Pausing happens after the base open, so the overlay is already shown when the game
		// stops.
		PauseMan.inst.pause();
	}

	public override void close()
	{
		base.close();
		// Every close resumes the game, including the one in closeBtn.
		PauseMan.inst.unpause();
	}

	public void closeBtn()
	{
        MenuSfx.inst.playCloseWindowSfx();
        close();
        GameScreen.inst.open();
	}

    public void homeBtn()
	{
        MenuSfx.inst.playButtonSfx();
        // The game is unpaused here explicitly, because loading the scene skips close and would
        // otherwise leave the paused state set.
        PauseMan.inst.unpause();
        SceneManager.LoadScene("SampleScene");
	}

    public void sfxBtn()
    {
        SoundManager.inst.SwitchSfx();
        // The icon is read back from SoundManager after the switch, so it always shows the stored
        // state rather than a guess at it.
        sfxButton.sprite = SoundManager.inst.SoundsActivated ? sfxButtonOn : sfxButtonOff;
        MenuSfx.inst.playButtonSfx();
    }

    public void musicBtn()
    {
        SoundManager.inst.SwitchMusic();
        musicButton.sprite = SoundManager.inst.MusicActivated ? musicButtonOn : musicButtonOff;
        MenuSfx.inst.playButtonSfx();
    }
}
