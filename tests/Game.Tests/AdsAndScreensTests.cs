/*
 * Drives the ad, in-app purchase and menu-screen flows by calling the screens' button handlers
 * directly, then asserts which screens are open, the coin balance, the equipped items and the ad
 * manager's state. Most tests wait 0.2 s after loading the menu, because ad initialisation
 * finishes within 0.1 s of loading. The test that skips that wait sees ads as unavailable.
 * PressWithAdShowing and AnswerAd split one ad into two halves: the first leaves the ad showing
 * with its listeners attached, and the second hands the chosen ShowResult to them.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdsAndScreensTests : SceneTest
{
    class AdStillShowing : Exception { }

    /// <summary>
    /// Presses a "watch ad" button while the ad service holds its answer: the ad is on screen
    /// (showingAd) and the screen's listeners wait until the test answers with AnswerAd.
    /// </summary>
    static void PressWithAdShowing(Action press)
    {
        // Multicast delegates run handlers in the order they were added and stop at the first
        // exception. Any listener that press subscribes comes after this one, so it is never
        // reached, and the flow stops where the ad's finish is announced, leaving showingAd true.
        Action hold = () => throw new AdStillShowing();
        AdManager.inst.finishedAd += hold;
        Assert.Throws<AdStillShowing>(press);
        // This handler is removed before returning so that the later AnswerAd reaches the screen's
        // own listeners instead of throwing again.
        AdManager.inst.finishedAd -= hold;
        Assert.True(AdManager.inst.showingAd);
    }

    static void AnswerAd(ShowResult result)
    {
        // Calls the ad manager's private result handler by reflection, as if the ad service had
        // answered; J22 shows that each answer clears showingAd.
        typeof(AdManager).GetMethod("HandleShowResult", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(AdManager.inst, new object[] { result });
    }

    static int Coins { get { return MoneyManager.inst.CoinsAmount; } }

    static string ErrorText { get { return Get<TMP_Text>(ErrorScreen.inst, "errorMessage").text; } }

    static Sprite ErrorIcon { get { return Get<Image>(ErrorScreen.inst, "iconImg").sprite; } }

    static string LastMenuSound { get { return Get<AudioPlayer>(MenuSfx.inst, "sfxPlayer").src.lastOneShot?.name; } }

    /// <summary>
    /// Single throws unless exactly one item in the category has that key.
    /// </summary>
    static T Item<T>(ShopCategory category, string key) where T : ScrObj_ShopItem
    {
        return (T)Shop.inst.getItemsForCategory(category).Single(i => i.prefsKey == key);
    }

    /// <summary>
    /// activeSelf reads only the holder's own flag and ignores whether its parents are active.
    /// </summary>
    static bool Shown(Transform holder) { return holder.gameObject.activeSelf; }

    [Fact]
    public void J05_WatchingAnAdOnNotEnoughCoinsAddsTheMoneyBookAmount()
    {
        LoadMenu();
        Wait(0.2f);
        MenuScreen.inst.gunsShop();
        // With no coins, buying this gun opens the not-enough-coins screen, which is expected to
        // ask for 10 coins.
        All<ShopProduct>().Single(p => Get<ScrObj_ShopItem>(p, "shopItemInfo").prefsKey == "GUN_THREEPLE_MACHINEGUN").click();
        ShopScreen.inst.purchaseBtn();
        Assert.True(IsOpen(NotEnoughCoinsScreen.inst));
        Assert.Equal("10", Get<TMP_Text>(NotEnoughCoinsScreen.inst, "howManyCoins").text);
        // With no handler holding the ad, the ad finishes inside this call, so on the next lines
        // the 10 coins are already credited, the screen is closed and showingAd is cleared.
        NotEnoughCoinsScreen.inst.getCoinsForAd();
        Assert.Equal(10, Coins);
        Assert.False(IsOpen(NotEnoughCoinsScreen.inst));
        Assert.False(AdManager.inst.showingAd);
    }

    [Fact]
    public void AdsNotReadyYetOpenTheErrorScreenWithThePlacementStateAndSubscribeNothing()
    {
        // There is no Wait after loading, so ads are still uninitialised, and the expected error
        // is the placement state NotAvailable with the info icon.
        LoadMenu();
        GameOverScreen.inst.open();
        GameOverScreen.inst.gainCoinsThroughAds();
        Assert.True(IsOpen(ErrorScreen.inst));
        Assert.Equal("NotAvailable", ErrorText);
        Assert.Same(Get<Sprite>(ErrorScreen.inst, "infoSprite"), ErrorIcon);
        Assert.False(AdManager.inst.showingAd);
        // Once ads are ready, a finished rewarded ad must credit nothing, which shows the failed
        // press left no reward listener behind.
        Wait(0.1f);
        AdManager.inst.ShowRewardedAd();
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void SkippedOrFailedAdsShowAdsFailedAndGiveNoCoins()
    {
        LoadMenu();
        Wait(0.2f);
        GameOverScreen.inst.open();
        // Skipped and Failed both give the same error text and no coins. The game-over path is
        // checked first, then the not-enough-coins path, whose screen stays open beneath the error
        // screen.
        PressWithAdShowing(GameOverScreen.inst.gainCoinsThroughAds);
        AnswerAd(ShowResult.Skipped);
        Assert.True(IsOpen(ErrorScreen.inst));
        Assert.Equal("Ads failed to finish successfully :(", ErrorText);
        Assert.False(AdManager.inst.showingAd);
        ErrorScreen.inst.closeBtn();

        NotEnoughCoinsScreen.inst.open();
        PressWithAdShowing(NotEnoughCoinsScreen.inst.getCoinsForAd);
        AnswerAd(ShowResult.Failed);
        Assert.True(IsOpen(ErrorScreen.inst));
        Assert.True(IsOpen(NotEnoughCoinsScreen.inst));

        // A later finished ad credits nothing, so the listeners from both answered presses are
        // gone.
        AdManager.inst.ShowRewardedAd();
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void TheGameOverAdHidesTheOfferAndTheBalanceShowsTheReward()
    {
        LoadMenu();
        Wait(0.2f);
        var gameOver = GameOverScreen.inst;
        gameOver.open();
        gameOver.gainCoinsThroughAds();
        // One frame lets the screen switch its holders: the offer is hidden and the text shows the
        // money book's game-over reward.
        Frame();
        Assert.False(gameOver.coinsAmountHolder.gameObject.activeSelf);
        Assert.True(gameOver.coinsAmountText.gameObject.activeInHierarchy);
        Assert.Equal(MoneyManager.inst.moneyBook.gameOverWatchAdRewardAmount.ToString(), gameOver.coinsAmountText.text);
    }

    [Fact]
    public void J07_SuitsFailUnpaidAndACompletedPurchaseAppliesTheBundleOnce()
    {
        LoadMenu();
        Wait(0.2f);
        MenuScreen.inst.hatsShop();
        var crown = Item<ScrObj_Skin>(ShopCategory.hats, "HAT_CROWN");
        // Buying the crown opens the suits screen over the still-open menu, with both suits
        // offered and neither marked done.
        ShopScreen.inst.setupProduct(crown);
        ShopScreen.inst.purchaseBtn();
        var suits = SuitsScreen.inst;
        Assert.True(IsOpen(suits));
        Assert.True(IsOpen(MenuScreen.inst));
        Assert.True(Shown(suits.buyBtnYellowSuitTr) && Shown(suits.buyBtnGoldenSuitTr));
        Assert.False(Shown(suits.doneYellowSuitTr) || Shown(suits.doneGoldenSuitTr));

        // With no purchasing service the button reports PurchasingUnavailable. A cancelled failure
        // callback afterwards opens no error screen and buys nothing.
        suits.goldenSuitBtn.PurchaseProduct();
        Assert.True(IsOpen(ErrorScreen.inst));
        Assert.Equal("PurchasingUnavailable", ErrorText);
        ErrorScreen.inst.closeBtn();
        suits.goldenSuitBtn.onPurchaseFailed.Invoke(new Product(suits.goldenSuitBtn.productId), PurchaseFailureReason.UserCancelled);
        Assert.False(IsOpen(ErrorScreen.inst));
        Assert.False(suits.goldenSuitBundle.IsPurchased);

        // Completion is simulated by invoking the button's callback with a product of the same id.
        // The bundle then owns and equips the crown and the golden suit shirt, removes ads, adds
        // 300 coins and swaps only the golden suit's buy button for its done mark.
        suits.goldenSuitBtn.onPurchaseComplete.Invoke(new Product(suits.goldenSuitBtn.productId));
        Assert.True(suits.goldenSuitBundle.IsPurchased && crown.IsPurchased);
        Assert.True(Item<ScrObj_Skin>(ShopCategory.shirts, "SHIRT_GOLDEN_SUIT").IsPurchased);
        Assert.Equal("HAT_CROWN", ScrObj_Skin.EquipedHat);
        Assert.Equal("SHIRT_GOLDEN_SUIT", ScrObj_Skin.EquipedShirt);
        Assert.Same(crown.icon, Get<Transform>(Avatar, "hatPos").GetComponentInChildren<Skin>().GetComponent<SpriteRenderer>().sprite);
        Assert.False(AdManager.inst.HaveAds);
        Assert.Equal(300, Coins);
        Assert.True(Shown(suits.doneGoldenSuitTr));
        Assert.False(Shown(suits.buyBtnGoldenSuitTr));
        Assert.True(Shown(suits.buyBtnYellowSuitTr));

        // A second completion of the same product leaves the balance at 300, so the bundle's coins
        // are given once.
        suits.goldenSuitBtn.onPurchaseComplete.Invoke(new Product(suits.goldenSuitBtn.productId));
        Assert.Equal(300, Coins);
    }

    [Fact]
    public void J19_AnExpiredGunRenewsForCoinsOrForAnAd()
    {
        LoadMenu();
        Wait(0.2f);
        var expired = ItemExpiredScreen.inst;
        var sniper = Item<ScrObj_Gun>(ShopCategory.guns, "GUN_SNIPER_RIFLE");
        expired.init(sniper);
        expired.open();
        Frame();
        Assert.Equal("Sniper rifle", expired.productNameText.text);
        Assert.Same(sniper.icon, expired.productIcon.sprite);
        // The rifle costs 80, so renewing it with 0 coins opens the not-enough-coins screen
        // instead.
        Assert.Equal("80", expired.priceCoinsText.text);
        Assert.True(Shown(expired.coinsPriceHolder));
        Assert.False(Shown(expired.buyAdHolder));
        expired.renewItem();
        Assert.True(IsOpen(NotEnoughCoinsScreen.inst));
        NotEnoughCoinsScreen.inst.closeBtn();

        MoneyManager.inst.addCoins(100);
        expired.renewItem();
        Frame();
        // After 100 coins are added, the renewal leaves 100 - 80 = 20, owns and equips the rifle,
        // and shows the equipped and timer holders in place of the price.
        Assert.Equal("20", expired.coinsAmountText.text);
        Assert.True(sniper.IsPurchased);
        Assert.Equal("GUN_SNIPER_RIFLE", ScrObj_Gun.EquipedGun);
        Assert.True(Shown(expired.equipedHolder) && Shown(expired.timerAmountHolder));
        Assert.False(Shown(expired.coinsPriceHolder));

        var smg = Item<ScrObj_Gun>(ShopCategory.guns, "GUN_SMG");
        // The SMG is offered for an ad instead of coins. Because the ad finishes within renewItem,
        // the gun is renewed at once and the balance stays at 20.
        expired.init(smg);
        Assert.True(Shown(expired.buyAdHolder));
        Assert.False(Shown(expired.coinsPriceHolder) || Shown(expired.equipedHolder));
        expired.renewItem();
        Assert.True(smg.IsPurchased);
        Assert.Equal("GUN_SMG", ScrObj_Gun.EquipedGun);
        Assert.Equal(20, Coins);
        Assert.True(Shown(expired.equipedHolder) && Shown(expired.timerAmountHolder));
        Assert.False(Shown(expired.buyAdHolder));

        expired.closeBtn();
        Assert.False(IsOpen(expired));
    }

    [Fact]
    public void J20_ErrorScreenShowsTheIconOfItsTypeAndTheMessage()
    {
        LoadMenu();
        var error = ErrorScreen.inst;
        foreach (var type in new[] { ErrorMessageType.error, ErrorMessageType.warning, ErrorMessageType.info })
        {
            error.initOpen(type, "message " + type);
            Assert.True(IsOpen(error));
            Assert.Equal("message " + type, ErrorText);
            // Each type's icon field is the enum name plus Sprite; for example, warning reads
            // warningSprite.
            Assert.Same(Get<Sprite>(error, type + "Sprite"), ErrorIcon);
            error.closeBtn();
            Assert.False(IsOpen(error));
        }
    }

    [Fact]
    public void J21_PromoLicencesAndAfterAdScreens()
    {
        LoadMenu();
        MenuScreen.inst.close();
        PromoScreen.inst.open();
        PromoScreen.inst.getBtn();
        // Menu sounds are checked by the name prefix of the last one-shot: a button sound here,
        // and closeWindow after the licences screen closes.
        Assert.StartsWith("button", LastMenuSound);
        PromoScreen.inst.closeBtn();
        Assert.False(IsOpen(PromoScreen.inst));
        Assert.True(IsOpen(MenuScreen.inst));

        MenuScreen.inst.settingsBtn();
        SettingsScreen.inst.licensesBtn();
        Assert.True(IsOpen(LicencesScreen.inst));
        LicencesScreen.inst.closeBtn();
        Assert.False(IsOpen(LicencesScreen.inst));
        Assert.StartsWith("closeWindow", LastMenuSound);

        AfterAdScreen.inst.open();
        // Opening the after-ad screen here leaves it closed, yet its remove-ads button still opens
        // the suits screen.
        Assert.False(IsOpen(AfterAdScreen.inst));
        AfterAdScreen.inst.removeAdsClick();
        Assert.True(IsOpen(SuitsScreen.inst));
    }

    [Fact]
    public void J22_AdsInitialiseAfterTheConnectionCheckAndResultsReachTheirListeners()
    {
        // This test calls Load, not LoadMenu. Ads are not initialised at first and are initialised
        // 0.1 s later, after the internet check message is printed.
        Load();
        Assert.False(Advertisement.isInitialized);
        Wait(0.1f);
        Assert.True(Advertisement.isInitialized);
        Assert.True(Printed("Ads Initialized. There is an internet connection!"));

        var heard = "";
        var ads = AdManager.inst;
        ads.finishedAd += () => heard += "finished" + ads.showingAd + " ";
        ads.skippedAd += () => heard += "skipped" + ads.showingAd + " ";
        ads.failedAd += () => heard += "failed" + ads.showingAd + " ";
        // The skippable ad finishes within its call and clears showingAd. The rewarded ad that
        // follows logs finishedTrue as well.
        ads.ShowSkippableAd();
        Assert.False(ads.showingAd);
        ads.ShowRewardedAd();
        foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            // showingAd is set again before each answer because the previous answer cleared it.
            // The log expects listeners to see true while they run and the flag to be false
            // afterwards.
            ads.showingAd = true;
            AnswerAd(result);
            Assert.False(ads.showingAd);
        }
        Assert.Equal("finishedTrue finishedTrue skippedTrue failedTrue ", heard);
    }

    [Fact]
    public void SkippableAdsComeEverySecondCountAndNotAtAllOnceBoughtOff()
    {
        LoadMenu();
        var ads = AdManager.inst;
        var seen = new bool[5];
        for (int i = 0; i < seen.Length; i++)
        {
            ads.incSkippableAmount();
            seen[i] = ads.HaveToShowSkippable;
        }
        // Starting from a fresh count, the second and fourth increments ask for an ad and the
        // others do not.
        Assert.Equal(new[] { false, true, false, true, false }, seen);

        // Once ads are removed, no count asks for an ad; the stored count is expected to read 1
        // and the bought-out message to be printed.
        ads.removeAds();
        ads.incSkippableAmount();
        ads.incSkippableAmount();
        Assert.False(ads.HaveToShowSkippable);
        Assert.Equal(1, PlayerPrefs.GetInt("showskippableamount"));
        Assert.True(Printed("skippable ads are bought out"));
    }
}
