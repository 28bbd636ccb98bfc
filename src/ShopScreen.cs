/*
 * Shop screen that lists one category's items and shows details and the buy or equip state of the
 * selected one. setupCategory spawns one product entry per item into shopItemsHolder and selects
 * the first item. setupProduct stores the selected item in currentInfo, which purchaseBtn then
 * acts on. purchaseBtn equips an owned item or buys an unowned one, then usually re-runs
 * setupProduct so the panel shows the new state. Closing destroys the spawned entries and returns
 * to the menu, and while the screen is open the coin balance is refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopScreen : UiScreen {
	public static ShopScreen inst;
	
	public TMP_Text coinsAmountText;
	
	public TMP_Text productNameText;
	public Image productIcon;
	[Space(6)]
	public TMP_Text priceCoinsText;
	public Transform coinsPriceHolder;
	[Space(6)]
	public TMP_Text priceRealText;
	public Transform realPriceHolder;
	[Space(6)]
	public TMP_Text timerText;
	public Transform timerAmountHolder;
	[Space(6)]
	public Transform equipHolder;
	public Transform equipedHolder;

	[Space(6)]
	public ShopProduct shopProductInst;
	public Transform shopItemsHolder;

	/// <summary>
	/// Item shown in the detail panel. setupProduct sets it and purchaseBtn reads it, so
	/// setupProduct must run before the buy button can be used.
	/// </summary>
	private ScrObj_ShopItem currentInfo;

	void Awake () {
		inst = this;
	}
	
	public void closeBtn () {
		MenuSfx.inst.playCloseWindowSfx();
        // Clearing the spawned entries here keeps the next setupCategory call from adding a second
        // copy of the list.
        foreach (Transform child in shopItemsHolder) {
			Destroy(child.gameObject);
		}
		close();
        MenuScreen.inst.open();
	}

	public void purchaseBtn () {
		// Owned items are equipped rather than bought again. The sound played depends on whether
		// the item is a gun or a skin.
		if (currentInfo.IsPurchased) {
            currentInfo.apply();
            if (currentInfo.category == ShopCategory.guns) {
                MenuSfx.inst.playEquipGunSfx();
            } else {
                MenuSfx.inst.playEquipSkinSfx();
            }
        } else {
            bool hasEnough = currentInfo.hasEnoughtMoney();

            if (!hasEnough) {
                NotEnoughCoinsScreen.inst.open();
                return;
            }

            currentInfo.purchase();
            // For Watch and Suits payments the screen closes right after purchase() instead of
            // refreshing the panel.
            if (currentInfo.paymentType == PaymentType.Watch || currentInfo.paymentType == PaymentType.Suits) {
                closeBtn();
                return;
            } else {
                MenuSfx.inst.playPurchaseSfx();
            }
        }
        setupProduct(currentInfo);
    }

    public void setupProduct (ScrObj_ShopItem info) {
        currentInfo = info;

        // Every optional panel is hidden first, so only the one that matches the item's state ends
        // up visible.
        coinsPriceHolder.gameObject.SetActive(false);
        realPriceHolder.gameObject.SetActive(false);
        timerAmountHolder.gameObject.SetActive(false);

        equipHolder.gameObject.SetActive(false);
        equipedHolder.gameObject.SetActive(false);

        productIcon.sprite = info.icon;
        productNameText.text = info.title;

        string priceString = info.getPrice();
        
        if (!info.IsPurchased) {
            if (info.paymentType == PaymentType.Coin) {
                //purchase for coins
                priceCoinsText.text = priceString;
                coinsPriceHolder.gameObject.SetActive(true);
            } else if (info.paymentType == PaymentType.Watch || info.paymentType == PaymentType.Suits) {
                priceRealText.text = priceString;
                realPriceHolder.gameObject.SetActive(true);
            }
        } else {
            // An item counts as equipped when its prefsKey matches the stored equipped key for its
            // category. Any other category stays false, so the equip button is shown.
            bool isEquiped = false;
            if (currentInfo.category == ShopCategory.guns) {
                isEquiped = currentInfo.prefsKey.Equals(ScrObj_Gun.EquipedGun);
            } else if (currentInfo.category == ShopCategory.hats) {
                isEquiped = currentInfo.prefsKey.Equals(ScrObj_Skin.EquipedHat);
            } else if (currentInfo.category == ShopCategory.shirts) {
                isEquiped = currentInfo.prefsKey.Equals(ScrObj_Skin.EquipedShirt);
            }

            equipHolder.gameObject.SetActive(!isEquiped);
            equipedHolder.gameObject.SetActive(isEquiped);
        }
    }

	public void setupCategory (ShopCategory cat) {
		ScrObj_ShopItem[] items = Shop.inst.getItemsForCategory(cat);
		for (int i = 0; i < items.Length; i++) {
			ShopProduct newProduct = Instantiate(shopProductInst, Vector3.zero, Quaternion.identity, shopItemsHolder);
			newProduct.init(items[i]);
		}
        // Requires the category to contain at least one item, because an empty array throws here.
        setupProduct(items[0]);
	}

    private void Update () {
        if (!isOpen) return;
        // The "0" format prints the balance with no decimal places.
        coinsAmountText.text = MoneyManager.inst.CoinsAmount.ToString("0");
    }
}
