/*
 * One tile in the shop grid. init gives it an item, and it takes that item's icon. Every frame it
 * shows the equipped background or the purchased background from the item's state. A click records
 * this tile as the last one clicked and passes the item to the shop screen.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopProduct : MonoBehaviour
{
    [SerializeField]
    private Image iconImg;
    [SerializeField]
    [Space(10)]
    private Transform equipedBkg;
    [SerializeField]
    private Transform purchasedBkg;

    private ShopProduct myself;
    private ScrObj_ShopItem shopItemInfo;

    /// <summary>
    /// A single static slot shared by all tiles; each click overwrites it.
    /// </summary>
    public static ShopProduct clickedProduct;

    private void Awake()
    {
        myself = GetComponent<ShopProduct>();
    }

    /// <summary>
    /// Update reads shopItemInfo, so init has to run before the tile's first frame.
    /// </summary>
    private void Update()
    {
        // Both backgrounds are cleared each frame before one is chosen, so a state change shows up
        // on the next frame.
        equipedBkg.gameObject.SetActive(false);
        purchasedBkg.gameObject.SetActive(false);

        bool equiped = false;

        // An item is equipped when its key matches the stored key for its own category; items in
        // other categories stay unequipped.
        if (shopItemInfo.category == ShopCategory.guns)
            equiped = shopItemInfo.prefsKey.Equals(ScrObj_Gun.EquipedGun);

        if(shopItemInfo.category == ShopCategory.hats)
            equiped = shopItemInfo.prefsKey.Equals(ScrObj_Skin.EquipedHat);

        if (shopItemInfo.category == ShopCategory.shirts)
            equiped = shopItemInfo.prefsKey.Equals(ScrObj_Skin.EquipedShirt);

        // Equipped wins over purchased, so an equipped item shows only the equipped background.
        if (equiped)
            equipedBkg.gameObject.SetActive(true);
        else if (shopItemInfo.IsPurchased)
            purchasedBkg.gameObject.SetActive(true);
    }
    public void init(ScrObj_ShopItem itemInfo)
    {
        shopItemInfo = itemInfo;

        iconImg.sprite = shopItemInfo.icon;
    }

    public void click()
    {
        MenuSfx.inst.playButtonSfx();
        clickedProduct = myself;
        ShopScreen.inst.setupProduct(shopItemInfo);
    }
}
