/*
 * A popup for an item whose term has run out. It offers renewal either for coins or, for items
 * flagged for it, by watching a rewarded ad. init resets every section and then turns on only
 * those that match the item's state. renewItem picks the ad path or the coin path from the flag
 * that init recorded. A successful ad or coin payment refreshes the sections to the purchased
 * layout.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class ItemExpiredScreen : UiScreen
{
    public static ItemExpiredScreen inst;
    [Space(6)]
    public TMP_Text coinsAmountText;
    public TMP_Text productNameText;
    public Image productIcon;
    [Space(6)]
    public TMP_Text priceCoinsText;
    public Transform coinsPriceHolder;
    public Transform buyAdHolder;
    [Space(6)]
    public Transform equipedHolder;
    [Space(6)]
    public TMP_Text timerText;
    public Transform timerAmountHolder;

    private ScrObj_Gun currentInfo;
    /// <summary>
    /// Set by init when the item is renewable by ad; renewItem uses it to choose the ad path over
    /// the coin path.
    /// </summary>
    private bool adRenew;

    private void Awake()
    {
        inst = this;
    }

    public void init(ScrObj_Gun shopItem)
    {
        currentInfo = shopItem;
        adRenew = false;

        // All four sections start hidden, so nothing from the previously shown item survives.
        coinsPriceHolder.gameObject.SetActive(false);
        equipedHolder.gameObject.SetActive(false);
        timerAmountHolder.gameObject.SetActive(false);
        buyAdHolder.gameObject.SetActive(false);

        productIcon.sprite = currentInfo.icon;
        productNameText.text = currentInfo.title;

		string priceValue = currentInfo.getPrice();
		if (!currentInfo.IsPurchased)
		{
			priceCoinsText.text = priceValue;
			coinsPriceHolder.gameObject.SetActive(true);

			// For ad-renewable items, the coin price is shown and then hidden at once in favour of
			// the ad button.
			if (currentInfo.renewForAd)
			{
				coinsPriceHolder.gameObject.SetActive(false);
				buyAdHolder.gameObject.SetActive(true);

				adRenew = true;
				return;
			}
		}
		else
		{
			// An item counts as equipped when its key matches the stored equipped gun key.
			bool isEquiped = currentInfo.prefsKey.Equals(ScrObj_Gun.EquipedGun);

			timerAmountHolder.gameObject.SetActive(true);
			equipedHolder.gameObject.SetActive(isEquiped);
		}
	}
    public void closeBtn()
    {
        MenuSfx.inst.playCloseWindowSfx();
        close();
    }
    public void renewItem()
    {
        // An item that is already purchased cannot be renewed again.
        if (currentInfo.IsPurchased) return;
        // This check runs before the path is chosen, so the coin path also does nothing when no
        // rewarded ad can be shown.
        if (!AdManager.inst.CanShowRewardedAd()) return;

        if (adRenew)
        {
			AdManager.inst.finishedAd += onAdSuccess;
			AdManager.inst.skippedAd += onAdFailed;
			AdManager.inst.failedAd += onAdFailed;

			AdManager.inst.ShowRewardedAd();
			MenuSfx.inst.playButtonSfx();
			return;
        }

        if (currentInfo.hasEnoughtMoney())
        {
            currentInfo.purchase();
            updateButtonsAndInfo();
            MenuSfx.inst.playPurchaseSfx();
			return;
		}
		// With too few coins, the coin-shortage popup opens on top of this one.
		NotEnoughCoinsScreen.inst.open();
	}

	private void unsubFromAd()
	{
		AdManager.inst.finishedAd -= onAdSuccess;
		AdManager.inst.skippedAd -= onAdFailed;
		AdManager.inst.failedAd -= onAdFailed;
	}
	private void onAdSuccess()
	{
        unsubFromAd();
        
        // After a successful ad, buy runs and then apply runs, then the sections switch to the
        // purchased layout.
        currentInfo.buy();
        currentInfo.apply();

		updateButtonsAndInfo();

		MenuSfx.inst.playPurchaseSfx();

	}
    private void updateButtonsAndInfo()
	{
        // This changes the layout only when the item is purchased; otherwise the current sections
        // are left as they are.
        if (currentInfo.IsPurchased)
		{
            timerAmountHolder.gameObject.SetActive(true);
            // Unlike init, this shows the equipped mark without comparing against the equipped gun
            // key.
            equipedHolder.gameObject.SetActive(true);

            coinsPriceHolder.gameObject.SetActive(false);
            buyAdHolder.gameObject.SetActive(false);
        }
	}

    private void onAdFailed()
	{
		unsubFromAd();
		ErrorScreen.inst.showFailedAd();
    }

	private void Update()
	{
        if (!isOpen) return;
        coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
	}
}
