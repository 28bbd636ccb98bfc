/*
 * Shop item that grants several things at once: apply buys and applies each contained item,
 * optionally removes ads, and adds its coins. The coin grant is guarded by a per-bundle
 * PlayerPrefs flag keyed by prefsKey, so reapplying the bundle adds the coins only once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bundle", menuName = "ScrObj/Shop/Bundle")]
public class ScrObj_Bundle : ScrObj_ShopItem
{
    public bool removeAds;
    public int coinsAmount;
    public ScrObj_ShopItem[] bundleItems;

    public override void apply()
    {
       foreach (var iapItem in bundleItems)
        {
            iapItem.buy();
            iapItem.apply();
        }

        if (removeAds)
            AdManager.inst.removeAds();

        if (!coinsAmount.Equals(0) && !WereCoinsAdded)
        {
            // The flag is set before the coins are added, marking the grant as done.
            PlayerPrefs.SetInt(AddedBundleCoinsKey, 1);
            MoneyManager.inst.addCoins(coinsAmount);
        }
    }

    #region stuff
    private const string addedBundleCoinsKeyPrefix = "bundlecoinsadded";
    private string AddedBundleCoinsKey { get { return addedBundleCoinsKeyPrefix + prefsKey; } }
    public bool WereCoinsAdded
    {
        get
        {            
            if (!PlayerPrefs.HasKey(AddedBundleCoinsKey))
                PlayerPrefs.SetInt(AddedBundleCoinsKey, 0);
            return PlayerPrefs.GetInt(AddedBundleCoinsKey) == 1;
        }
    }
    #endregion
}
