/*
 * Gun shop item: apply equips its gun prefab on the player and saves its key as the equipped gun.
 * buy records the base ownership flag, sends an analytics event and tells the shop a gun was
 * bought. EquipedGun falls back to the shop's default gun key when nothing is stored.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Gun", menuName = "ScrObj/Shop/Gun")]
public class ScrObj_Gun : ScrObj_ShopItem
{
    [Space(20)]
    [SerializeField]
    private Gun gunInst;    

    [SerializeField]
    private float useDurationMinutes = 60;
        
    [SerializeField]
    public bool renewForAd = true;

    public override void apply()
    {
        Player.inst.equipGun(gunInst);
        EquipedGun = prefsKey;
    }
    
    public override void buy()
    {
        base.buy();

        AppMetrica.Instance.ReportEvent("PurchaseWeapon", new Dictionary<string, object>() { { "gun id", prefsKey } });

        // With no Shop instance the bought-gun flag is simply not set.
        if (Shop.inst != null)
            Shop.inst.boughtGun();
    }

    protected string gunDueDateKey { get { return prefsKey + "_DUEDATE"; } }

    #region Accessors

    private static string equipedGunKey = "equiped-gun";
    public static string EquipedGun
    {
        get
        {
            if (!PlayerPrefs.HasKey(equipedGunKey))
                PlayerPrefs.SetString(equipedGunKey, Shop.defaultGunKey);
            return PlayerPrefs.GetString(equipedGunKey);
        }
        set {
            PlayerPrefs.SetString(equipedGunKey, value); }
    }

    #endregion
}
