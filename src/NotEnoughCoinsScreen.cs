/*
 * A popup for when coins run short. It shows how many coins one rewarded ad grants, and grants
 * that amount when the ad finishes. A failed or skipped ad shows the ad error popup instead.
 */
using UnityEngine;
using TMPro;

public class NotEnoughCoinsScreen : UiScreen
{
    public static NotEnoughCoinsScreen inst;

    [SerializeField]
    private ScrObj_MoneyBook moneyBook;

    [SerializeField]
    private TMP_Text howManyCoins;

    private void Awake()
    {
        inst = this;
    }

	public override void open()
	{
        // The amount comes from the screen's own money book reference, not from MoneyManager's.
        howManyCoins.text = moneyBook.shopGetCoinsAmount.ToString("0");
        base.open();
	}


	public void closeBtn()
	{
        MenuSfx.inst.playCloseWindowSfx();
        close();
	}

    public void getCoinsForAd()
	{
        MenuSfx.inst.playButtonSfx();

        if (!AdManager.inst.CanShowRewardedAd()) return;

		AdManager.inst.finishedAd += onAdSuccess;
		AdManager.inst.failedAd += onAdFail;
		AdManager.inst.skippedAd += onAdFail;

		AdManager.inst.ShowRewardedAd();
	}

	private void unsubFromAd()
	{
		AdManager.inst.finishedAd -= onAdSuccess;
		AdManager.inst.skippedAd -= onAdFail;
		AdManager.inst.failedAd -= onAdFail;
	}
	private void onAdSuccess()
	{
        unsubFromAd();

        // The coins are granted before closing; on failure the popup stays open, so the player can
        // try again.
        MoneyManager.inst.addCoins(moneyBook.shopGetCoinsAmount);
        close();
	}
	private void onAdFail()
	{
		unsubFromAd();
		ErrorScreen.inst.showFailedAd();
	}
}
