/*
 * The main menu. It opens at start only if the privacy policy has been accepted. On each open it
 * shows the current level and marks the shop categories the player can afford. Its buttons lead to
 * play, the three shop categories, settings, the leaderboard and two external social pages. The
 * coin total is refreshed every frame while it is open.
 */
using UnityEngine;
using TMPro;
public class MenuScreen : UiScreen
{
    public static MenuScreen inst;
	public TMP_Text coinsAmountText;
    public TMP_Text levelNumberText;
    [SerializeField]
    [Space(20)]
    private Transform gunsAffordMark;
    [SerializeField]
    private Transform hatsAffordMark;
    [SerializeField]
    private Transform shirtsAffordMark;
    [SerializeField]
    private Transform leaderboardBtnTr;
    private void Awake()
    {
        inst = this;
    }
    private void Start()
    {
        // PrivacyPolicyScreen runs the opposite check, so exactly one of the two screens is shown
        // at start.
        if (PrivacyPolicyInfo.IsAgree)
            open();
        else
            close();
    }

	public override void open()
	{
        levelNumberText.text = LevelGenerator.inst.CurrentLevelNumber.ToString("0");
        
        // The afford marks are computed only when the menu opens, so they do not change while it
        // stays open.
        gunsAffordMark.gameObject.SetActive(MoneyManager.inst.canAffordGun());
        // The hat and shirt marks also need at least one gun bought, so a player with coins but no
        // gun sees only the gun mark.
        hatsAffordMark.gameObject.SetActive(MoneyManager.inst.canAffordHat() && Shop.inst.BounghtOneGun);
        shirtsAffordMark.gameObject.SetActive(MoneyManager.inst.canAffordShirt() && Shop.inst.BounghtOneGun);

        // The leaderboard button is hidden on every open, so leaderboardBtn cannot be reached
        // through this menu.
        leaderboardBtnTr.gameObject.SetActive(false);
        base.open();
	}

	public void readyBtnPress()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        GameScreen.inst.open();
        // The player is made ready only after the game screen opens, so the in-game display is
        // already visible.
        Player.inst.makePlayerReady();
    }
    public void gunsShop()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        // The category is set before the shop opens, so the shop builds the right list when it
        // appears.
        ShopScreen.inst.setupCategory(ShopCategory.guns);
        ShopScreen.inst.open();
    }
    public void skinsShop()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        ShopScreen.inst.setupCategory(ShopCategory.shirts);
        ShopScreen.inst.open();
    }
    public void hatsShop()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        ShopScreen.inst.setupCategory(ShopCategory.hats);
        ShopScreen.inst.open();
        
    }
    public void settingsBtn()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        SettingsScreen.inst.open();
    }

    public void leaderboardBtn()
	{
        MenuSfx.inst.playButtonSfx();
        GameCenterMan.inst.showLeaderboard();
	}

    public void twitterBtn()
	{
        MenuSfx.inst.playButtonSfx();
        // Opens the external page in the system browser or app through Unity's URL call.
        Application.OpenURL("https://twitter.com/sampledev");
	}
    public void instagramBtn()
	{
        MenuSfx.inst.playButtonSfx();
        Application.OpenURL("https://www.instagram.com/sampledev/");
	}
    private void Update()
    {
        if (!isOpen) return;
        coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
	}
}
