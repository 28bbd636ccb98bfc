/*
 * The in-game display. While open, it pulls wave progress, health, wave number and coins every
 * frame. It closes itself when the level is passed or the avatar dies. The pause button swaps it
 * for the pause screen.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScreen : UiScreen
{
    public static GameScreen inst;
    
    public Image waveBar;
    public Image healthBar;

    public TMP_Text coinsAmountText;
    public TMP_Text waveNumberText;

	private void Awake()
	{
        inst = this;
	}

	private void Start()
	{
        LevelGenerator.inst.levelPassedEvent += onLevelPassed;
        Player.inst.avatarDiedEvent += onAvatarDied;
	}

    private void onLevelPassed()
	{
        close();
	}

	private void Update()
	{
        // Nothing is written while the screen is closed, so hidden bars and texts go stale until
        // it reopens.
        if (!isOpen) return;

        waveBar.fillAmount = WaveManager.inst.Progress01;
        healthBar.fillAmount = Player.inst.HealthPercentage;
		waveNumberText.text = LevelGenerator.inst.WaveNumber.ToString("0");
        coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
    }
    private void onAvatarDied()
	{
        close();
    }

    public void pauseBtn()
	{
        MenuSfx.inst.playButtonSfx();
        close();
        // This screen is closed before the pause screen opens, so the two displays are never shown
        // together.
        PauseScreen.inst.open();
	}
}
