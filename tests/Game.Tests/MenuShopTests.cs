using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuShopTests : SceneTest
{
    static void GiveCoins(int amount) { PlayerPrefs.SetInt("coins-amount", amount); }

    static ShopProduct Product(int index) { return ShopScreen.inst.shopItemsHolder.GetChild(index).GetComponent<ShopProduct>(); }

    static ScrObj_ShopItem Item(ShopCategory category, int index) { return Shop.inst.getItemsForCategory(category)[index]; }

    static bool Shown(Transform holder) { return holder.gameObject.activeSelf; }

    static bool Marked(string mark) { return Shown(Get<Transform>(MenuScreen.inst, mark)); }

    static void Buy(Action openShop, int index)
    {
        openShop();
        Product(index).click();
        ShopScreen.inst.purchaseBtn();
        if (IsOpen(ShopScreen.inst)) ShopScreen.inst.closeBtn();
        Frame();
    }

    static AudioSource MenuSound { get { return Get<AudioPlayer>(MenuSfx.inst, "sfxPlayer").src; } }

    static AudioSource Music { get { return Get<AudioSource>(All<MusicMan>().Single(), "musicSource"); } }

    static Transform Slot(string slot) { return Get<Transform>(Avatar, slot); }

    [Fact]
    public void J01_ConsentIsAskedOnceAndOpensTheMenu()
    {
        Load();
        Assert.True(IsOpen(PrivacyPolicyScreen.inst));
        Assert.False(IsOpen(MenuScreen.inst));
        PrivacyPolicyScreen.inst.readMoreBtnClick();
        Assert.True(Printed("OpenURL https://sampledev.example/privacy.txt"));
        PrivacyPolicyScreen.inst.yesagreeBtnClick();
        Assert.False(IsOpen(PrivacyPolicyScreen.inst));
        Assert.True(IsOpen(MenuScreen.inst));
        Load();
        Assert.False(IsOpen(PrivacyPolicyScreen.inst));
        Assert.True(IsOpen(MenuScreen.inst));
    }

    [Fact]
    public void J02_MenuShowsLevelCoinsAndAffordMarks()
    {
        GiveCoins(35);
        LoadMenu();
        Frame();
        Assert.Equal("1", MenuScreen.inst.levelNumberText.text);
        Assert.Equal("35", MenuScreen.inst.coinsAmountText.text);
        Assert.True(Marked("gunsAffordMark"));
        Assert.False(Marked("hatsAffordMark"));
        Assert.False(Marked("shirtsAffordMark"));
        Assert.False(Marked("leaderboardBtnTr"));
        MenuScreen.inst.twitterBtn();
        MenuScreen.inst.instagramBtn();
        Assert.True(Printed("OpenURL https://twitter.com/sampledev"));
        Assert.True(Printed("OpenURL https://www.instagram.com/sampledev/"));

        Buy(MenuScreen.inst.gunsShop, 1);
        Assert.True(IsOpen(MenuScreen.inst));
        Assert.Equal("15", MenuScreen.inst.coinsAmountText.text);
        Assert.False(Marked("gunsAffordMark"));
        Assert.True(Marked("hatsAffordMark"));
        Assert.True(Marked("shirtsAffordMark"));
    }

    [Fact]
    public void J03_ShopListsTheCategoryAndShowsTheClickedProduct()
    {
        LoadMenu();
        var shops = new (Action open, ShopCategory category)[]
        {
            (MenuScreen.inst.gunsShop, ShopCategory.guns), (MenuScreen.inst.skinsShop, ShopCategory.shirts), (MenuScreen.inst.hatsShop, ShopCategory.hats),
        };
        foreach (var (open, category) in shops)
        {
            open();
            Assert.True(IsOpen(ShopScreen.inst));
            Assert.False(IsOpen(MenuScreen.inst));
            Assert.Equal(Shop.inst.getItemsForCategory(category).Length, All<ShopProduct>().Length);
            Assert.Equal(Item(category, 0).title, ShopScreen.inst.productNameText.text);
            Assert.True(Shown(ShopScreen.inst.equipedHolder));
            ShopScreen.inst.closeBtn();
            Frame();
            Assert.Empty(All<ShopProduct>());
            Assert.True(IsOpen(MenuScreen.inst));
            Assert.False(IsOpen(ShopScreen.inst));
        }

        MenuScreen.inst.hatsShop();
        PlayerPrefs.SetInt("HAT_COWBOY", 1);
        Frame();
        Assert.True(Shown(Get<Transform>(Product(0), "equipedBkg")));
        Assert.False(Shown(Get<Transform>(Product(1), "equipedBkg")) || Shown(Get<Transform>(Product(1), "purchasedBkg")));
        Assert.True(Shown(Get<Transform>(Product(2), "purchasedBkg")));

        Product(1).click();
        Assert.Equal("Cap", ShopScreen.inst.productNameText.text);
        Assert.Same(Item(ShopCategory.hats, 1).icon, ShopScreen.inst.productIcon.sprite);
        Assert.True(Shown(ShopScreen.inst.coinsPriceHolder));
        Assert.Equal("15", ShopScreen.inst.priceCoinsText.text);
        Assert.False(Shown(ShopScreen.inst.equipHolder) || Shown(ShopScreen.inst.equipedHolder));

        Product(2).click();
        Assert.True(Shown(ShopScreen.inst.equipHolder));
        Assert.False(Shown(ShopScreen.inst.coinsPriceHolder) || Shown(ShopScreen.inst.equipedHolder));

        Product(3).click();
        Assert.True(Shown(ShopScreen.inst.realPriceHolder));
        Assert.Equal("IN A BUNDLE", ShopScreen.inst.priceRealText.text);
        Assert.False(Shown(ShopScreen.inst.coinsPriceHolder));
    }

    [Fact]
    public void J04_BuyingSpendsCoinsAndEquipsOwnedItemsGoOnAndSuitsOpenTheBundles()
    {
        GiveCoins(50);
        LoadMenu();
        MenuScreen.inst.gunsShop();
        Product(1).click();
        ShopScreen.inst.purchaseBtn();
        Assert.Equal(30, MoneyManager.inst.CoinsAmount);
        Assert.True(Item(ShopCategory.guns, 1).IsPurchased);
        Assert.Equal("GUN_SMG", ScrObj_Gun.EquipedGun);
        Assert.NotNull(Slot("gunPos").GetComponentInChildren<SMG>());
        Assert.Equal(1, Slot("gunPos").childCount);
        Assert.True(Printed("analytics event PurchaseWeapon {gun id: GUN_SMG}"));
        Assert.StartsWith("purchase", MenuSound.lastOneShot.name);
        Assert.True(Shown(ShopScreen.inst.equipedHolder));

        Product(0).click();
        ShopScreen.inst.purchaseBtn();
        Assert.Equal("GUN_PISTOL", ScrObj_Gun.EquipedGun);
        Assert.NotNull(Slot("gunPos").GetComponentInChildren<Pistol>());
        Assert.Equal(30, MoneyManager.inst.CoinsAmount);
        Assert.StartsWith("equipGun", MenuSound.lastOneShot.name);
        ShopScreen.inst.closeBtn();
        Frame();

        MenuScreen.inst.hatsShop();
        Product(1).click();
        ShopScreen.inst.purchaseBtn();
        var cap = Item(ShopCategory.hats, 1);
        Assert.Equal(15, MoneyManager.inst.CoinsAmount);
        Assert.Equal("HAT_CAP", ScrObj_Skin.EquipedHat);
        Assert.Same(cap.icon, Slot("hatPos").GetComponentInChildren<SpriteRenderer>().sprite);
        Assert.True(Printed("analytics event PurchaseHat {hat id: HAT_CAP}"));

        Product(3).click();
        ShopScreen.inst.purchaseBtn();
        Assert.True(IsOpen(SuitsScreen.inst));
        Assert.False(IsOpen(ShopScreen.inst));
        Assert.False(Item(ShopCategory.hats, 3).IsPurchased);
        Assert.Equal("HAT_CAP", ScrObj_Skin.EquipedHat);
        Assert.Equal(15, MoneyManager.inst.CoinsAmount);
    }

    [Fact]
    public void J04_TooFewCoinsOpenNotEnoughCoinsAndSpendNothingWhileTheExactPriceIsEnough()
    {
        GiveCoins(19);
        LoadMenu();
        MenuScreen.inst.gunsShop();
        Product(1).click();
        ShopScreen.inst.purchaseBtn();
        var smg = Item(ShopCategory.guns, 1);
        Assert.True(IsOpen(NotEnoughCoinsScreen.inst));
        Assert.Equal(MoneyManager.inst.moneyBook.shopGetCoinsAmount.ToString(), Get<TMPro.TMP_Text>(NotEnoughCoinsScreen.inst, "howManyCoins").text);
        Assert.Equal(19, MoneyManager.inst.CoinsAmount);
        Assert.False(smg.IsPurchased);
        Assert.Equal("GUN_PISTOL", ScrObj_Gun.EquipedGun);
        Assert.True(Shown(ShopScreen.inst.coinsPriceHolder));
        Assert.False(smg.purchase());
        Assert.True(Printed("not enough money"));
        Assert.Equal(19, MoneyManager.inst.CoinsAmount);
        Assert.False(Printed("PurchaseWeapon"));
        NotEnoughCoinsScreen.inst.closeBtn();
        Assert.False(IsOpen(NotEnoughCoinsScreen.inst));

        MoneyManager.inst.addCoins(1);
        ShopScreen.inst.purchaseBtn();
        Assert.Equal(0, MoneyManager.inst.CoinsAmount);
        Assert.True(smg.IsPurchased);
    }

    [Fact]
    public void ShopItemFundsAndPriceGoByPaymentType()
    {
        LoadMenu();
        var crown = Item(ShopCategory.hats, 3);
        var bundle = Item(ShopCategory.iaps, 0);
        Assert.True(crown.hasEnoughtMoney());
        Assert.True(bundle.hasEnoughtMoney());
        Assert.False(Item(ShopCategory.hats, 1).hasEnoughtMoney());
        Assert.Equal("0", Item(ShopCategory.guns, 0).getPrice());

        Assert.True(bundle.purchase());
        Assert.False(bundle.IsPurchased);
        Assert.True(crown.purchase());
        Assert.True(IsOpen(SuitsScreen.inst));
        Assert.False(crown.IsPurchased);
        Assert.Equal("HAT_NONE", ScrObj_Skin.EquipedHat);

        var watched = ScriptableObject.CreateInstance<ScrObj_Gun>();
        watched.category = ShopCategory.guns;
        watched.prefsKey = "GUN_WATCHED";
        watched.paymentType = PaymentType.Watch;
        watched.price = 5;
        Assert.False(watched.hasEnoughtMoney());
        ShopScreen.inst.setupProduct(watched);
        Assert.True(Shown(ShopScreen.inst.realPriceHolder));
        Assert.Equal("5", ShopScreen.inst.priceRealText.text);
        Assert.False(Shown(ShopScreen.inst.coinsPriceHolder) || Shown(ShopScreen.inst.equipHolder) || Shown(ShopScreen.inst.equipedHolder));
        ShopScreen.inst.purchaseBtn();
        Assert.True(IsOpen(NotEnoughCoinsScreen.inst));
        Assert.False(watched.IsPurchased);
    }

    [Fact]
    public void J06_SettingsSwitchSoundAndMusicAndOpenTheirLinks()
    {
        LoadMenu();
        MenuScreen.inst.settingsBtn();
        var settings = SettingsScreen.inst;
        Assert.True(IsOpen(settings));
        Assert.False(IsOpen(MenuScreen.inst));
        Assert.Same(Get<Sprite>(settings, "sfxButtonOn"), Get<UnityEngine.UI.Image>(settings, "sfxButton").sprite);
        Assert.Same(Get<Sprite>(settings, "musicButtonOn"), Get<UnityEngine.UI.Image>(settings, "musicButton").sprite);

        MenuSound.lastOneShot = null;
        settings.restorePurchasesBtn();
        Assert.StartsWith("button", MenuSound.lastOneShot.name);
        MenuSound.lastOneShot = null;
        settings.removeAdsBtn();
        Assert.StartsWith("button", MenuSound.lastOneShot.name);
        settings.privacyPolicyBtn();
        Assert.True(Printed("OpenURL https://sampledev.example/privacy.txt"));
        settings.licensesBtn();
        Assert.True(IsOpen(LicencesScreen.inst));
        LicencesScreen.inst.closeBtn();
        Assert.False(IsOpen(LicencesScreen.inst));

        settings.switchSfxBtn();
        settings.switchMusicBtn();
        Assert.Same(Get<Sprite>(settings, "sfxButtonOff"), Get<UnityEngine.UI.Image>(settings, "sfxButton").sprite);
        Assert.Same(Get<Sprite>(settings, "musicButtonOff"), Get<UnityEngine.UI.Image>(settings, "musicButton").sprite);
        Assert.Equal(0, MenuSound.volume);
        Assert.Equal(0, Music.volume);
        MenuSound.lastOneShot = null;
        MenuSfx.inst.playButtonSfx();
        Assert.Null(MenuSound.lastOneShot);
        settings.closeBtn();
        Assert.False(IsOpen(settings));
        Assert.True(IsOpen(MenuScreen.inst));

        Load();
        Assert.All(All<AudioPlayer>(), p => Assert.Equal(0, p.src.volume));
        Assert.Equal(0, Music.volume);
        MenuScreen.inst.settingsBtn();
        Assert.Same(Get<Sprite>(SettingsScreen.inst, "sfxButtonOff"), Get<UnityEngine.UI.Image>(SettingsScreen.inst, "sfxButton").sprite);
        SettingsScreen.inst.switchSfxBtn();
        Assert.Equal(1, MenuSound.volume);
    }

    [Fact]
    public void J24_ProgressComesBackAfterQuittingAndStartingAgain()
    {
        var file = Path.Combine(Path.GetTempPath(), "menushop-" + Guid.NewGuid().ToString("N") + ".json");
        try
        {
            EngineLoop.UsePrefsFile(file);
            GiveCoins(40);
            Load();
            PrivacyPolicyScreen.inst.yesagreeBtnClick();
            Buy(MenuScreen.inst.gunsShop, 1);
            Buy(MenuScreen.inst.hatsShop, 1);
            MenuScreen.inst.settingsBtn();
            SettingsScreen.inst.switchMusicBtn();
            SettingsScreen.inst.closeBtn();
            PlayerPrefs.SetInt("latest-level", 1);
            PlayerPrefs.Save();

            EngineLoop.Reset();
            EngineLoop.UsePrefsFile(file);
            Load();
            Frame();
            Assert.False(IsOpen(PrivacyPolicyScreen.inst));
            Assert.True(IsOpen(MenuScreen.inst));
            Assert.Equal("5", MenuScreen.inst.coinsAmountText.text);
            Assert.Equal("2", MenuScreen.inst.levelNumberText.text);
            Assert.True(Item(ShopCategory.guns, 1).IsPurchased);
            Assert.True(Item(ShopCategory.hats, 1).IsPurchased);
            Assert.NotNull(Slot("gunPos").GetComponentInChildren<SMG>());
            Assert.Same(Item(ShopCategory.hats, 1).icon, Slot("hatPos").GetComponentInChildren<SpriteRenderer>().sprite);
            Assert.False(SoundManager.inst.MusicActivated);
            Assert.True(SoundManager.inst.SoundsActivated);
            Assert.Equal(0, Music.volume);
        }
        finally
        {
            EngineLoop.UsePrefsFile(null);
            File.Delete(file);
        }
    }
}
