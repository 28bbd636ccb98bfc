/*
 * Cosmetic shop item for hats and shirts. apply puts the skin prefab and icon on the player and,
 * by category, saves its key as the equipped hat or shirt. buy sends a category-specific analytics
 * event before recording ownership through the base class. The equipped keys default to the shop's
 * default hat and shirt keys when unset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Skin", menuName = "ScrObj/Shop/Skin")]
public class ScrObj_Skin : ScrObj_ShopItem
{
    [Space(20)]
    [SerializeField]
    private GameObject skinInst;

    public override void apply()
    {       
        Player.inst.equipSkin(category, skinInst, icon);
        // Other categories still equip on the player but save no equipped key.
        switch (category)
        {
            case ShopCategory.hats:
                EquipedHat = prefsKey;
                break;
            case ShopCategory.shirts:
                EquipedShirt = prefsKey;
                break;
        }
    }

    public override void buy()
    {
        switch (category)
        {
            case ShopCategory.hats:
                AppMetrica.Instance.ReportEvent("PurchaseHat", new Dictionary<string, object>() { { "hat id", prefsKey } });

                break;
            case ShopCategory.shirts:
                AppMetrica.Instance.ReportEvent("PurchaseShirt", new Dictionary<string, object>() { { "shirt id", prefsKey } });

                break;
        }
        // Analytics fire even for consumable items, since the base buy returns early only after
        // this call.
        base.buy();
    }

    #region Accessors
    private static string equipedHatKey = "equiped-hat";
    public static string EquipedHat
    {
        get {
            if (!PlayerPrefs.HasKey(equipedHatKey))
                PlayerPrefs.SetString(equipedHatKey, Shop.defaultHatKey);
            return PlayerPrefs.GetString(equipedHatKey); 
        }
        set {
            PlayerPrefs.SetString(equipedHatKey, value); }
    }

    private static string equipedShirtKey = "equiped-shirt";
    public static string EquipedShirt
    {
        get
        {
            if (!PlayerPrefs.HasKey(equipedShirtKey))
                PlayerPrefs.SetString(equipedShirtKey, Shop.defaultShirtKey);
            return PlayerPrefs.GetString(equipedShirtKey);
        }
        set {
            PlayerPrefs.SetString(equipedShirtKey, value); }
    }


    #endregion
}
