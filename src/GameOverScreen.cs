/*
 * The end-of-run screen. It opens on the player's death event and shows the level and the coin
 * reward for watching an ad. While open, it refreshes the coin total every frame. The ad button
 * subscribes to the ad outcome events, then either adds the reward or shows the ad error popup.
 * The home button reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
public class GameOverScreen : UiScreen
{
    public static GameOverScreen inst;
    public Transform coinsAmountHolder;
    public TMP_Text coinsAmountText;
    public TMP_Text levelNumberText;
    public TMP_Text gainCoinsAmountText;
    private void Awake()
    {
        inst = this;
    }
    private void Start()
    {
        Player.inst.playerDiedEvent += onPlayerDie;
    }
	private void onPlayerDie()
	{
        open();
	}
	public override void open()
	{
        levelNumberText.text = LevelGenerator.inst.CurrentLevelNumber.ToString("0");
        gainCoinsAmountText.text = MoneyManager.inst.moneyBook.gameOverWatchAdRewardAmount.ToString("0");
        // The coin display is shown again on every open, because watching an ad hides it.
        coinsAmountHolder.gameObject.SetActive(true);
		base.open();
	}
	private void Update()
    {
        if (!isOpen) return;
        // The total is refreshed every frame, so coins added by the ad reward appear without any
        // further call.
        coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
	}
	public void homeBtn()
    {
        MenuSfx.inst.playButtonSfx();
		SceneManager.LoadScene("SampleScene");
	}
    public void rateusBtn()
    {
        MenuSfx.inst.playButtonSfx();
    }
    public void gainCoinsThroughAds()
    {
        MenuSfx.inst.playButtonSfx();
        
        if (!AdManager.inst.CanShowRewardedAd()) return;

		// Failed and skipped ads both route to the no-reward handler.
		AdManager.inst.failedAd += adNoReward;
		AdManager.inst.skippedAd += adNoReward;
		AdManager.inst.finishedAd += adYesReward;

		AdManager.inst.ShowRewardedAd();
        // The coin display is hidden once the ad has been requested, whatever the outcome turns
        // out to be.
        coinsAmountHolder.gameObject.SetActive(false);
	}

	private void unsubFromAd()
	{
		AdManager.inst.failedAd -= adNoReward;
		AdManager.inst.skippedAd -= adNoReward;
		AdManager.inst.finishedAd -= adYesReward;
	}
	private void adNoReward()
	{
        // The handler unsubscribes before acting, so each ad pays out or reports at most once
        // through this screen.
        unsubFromAd();
        ErrorScreen.inst.showFailedAd();
	}
	private void adYesReward()
	{
        unsubFromAd();
        MoneyManager.inst.addCoins(MoneyManager.inst.moneyBook.gameOverWatchAdRewardAmount);
	}
}
