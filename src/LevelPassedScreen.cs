/*
 * The level-complete screen. When the win sequence finishes, the level reward is added to the
 * coins and the screen opens with the passed level number and reward amount. While open, it
 * refreshes health and coins every frame. Any close reloads the scene, so the OK button starts the
 * next run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
public class LevelPassedScreen : UiScreen
{
    public static LevelPassedScreen inst;
    public TMP_Text levelNumberText;
    public TMP_Text gainAmountText;
    public Image healthBar;
    public TMP_Text coinsAmountText;

    public float delayBeforeClose = 4f;
    private void Awake()
    {
        inst = this;
    }
    private void Start()
    {
        WinSequence.inst.doneEvent += onWinSequenceDone;
    }

	private void onWinSequenceDone()
	{
        // Coins are added before open, so the coin total shown on the first frame already includes
        // the reward.
        MoneyManager.inst.addCoins(LevelGenerator.inst.RewardAmount);
        open();
    }

	private void adDone()
	{
        AdManager.inst.finishedAd -= adDone;
        AdManager.inst.failedAd -= adDone;
		AdManager.inst.skippedAd -= adDone;

		AfterAdScreen.inst.open();
	}
	private void Update()
	{
        if (!isOpen) return;
        
        healthBar.fillAmount = Player.inst.HealthPercentage;
        coinsAmountText.text=MoneyManager.inst.CoinsAmount.ToString("0");
	}

    public override void open()
    {
		levelNumberText.text = LevelGenerator.inst.PassedLevelNumber.ToString("0");
		gainAmountText.text = LevelGenerator.inst.RewardAmount.ToString("0");

		base.open();
	}

	public override void close()
	{
		base.close();
        // close is overridden here, so every path that closes this screen also reloads the scene.
        SceneManager.LoadScene("SampleScene");
    }

	public void okBtn()
    {
        MenuSfx.inst.playButtonSfx();
        close();
	}
}
