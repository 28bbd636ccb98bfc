/*
 * Holds the shop item lists per category and the default equipment keys. getItemsForCategory maps
 * a category to its list and returns null for nan. Completed store purchases are matched to IAP
 * items by product id, and each match is bought and applied. A PlayerPrefs flag records whether
 * any gun was bought.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public enum ShopCategory { hats, guns, shirts, iaps, nan }
public enum PaymentType { Free, Coin, Suits, Watch, nan }
public class Shop : MonoBehaviour
{
    public static Shop inst;

    #region lists
    public static string defaultGunKey = "GUN_PISTOL";
    public static string defaultHatKey = "HAT_NONE";
    public static string defaultShirtKey = "SHIRT_NONE";

    [SerializeField]
    private ScrObj_ShopItem[] guns;

    [SerializeField]
    private ScrObj_ShopItem[] hats;

    [SerializeField]
    private ScrObj_ShopItem[] shirts;

    [SerializeField]
    private ScrObj_ShopItem[] iaps;
    #endregion

    private void Awake()
    {
        inst = this;
    }

    public ScrObj_ShopItem[] getItemsForCategory(ShopCategory cat)
    {
        ScrObj_ShopItem[] items = null;

        if (cat == ShopCategory.guns)
        {
            items = guns;
        }
        else if (cat == ShopCategory.hats)
        {
            items = hats;
        }
        else if (cat == ShopCategory.shirts)
        {
            items = shirts;
        }
        else if (cat == ShopCategory.iaps)
        {
            items = iaps;
        }

        return items;
    }

    public void getRandomGun()
    {
        // Applies a random gun only while the pattern editor is on; otherwise the call does
        // nothing.
        if (PatternEditor.IsEditorOn)
        {
            guns[Random.Range(0, guns.Length)].apply();
        }
    }

    public void successfulIapPurchase(Product product)
    {
        foreach (var iapItem in iaps)
        {
            // Every IAP item with a matching id is processed, not just the first.
            if (iapItem.inappCode.Equals(product.definition.id))
            {
                iapItem.buy();
                iapItem.apply();
            }
        }
    }

    private string boughtOneGunKey = "bounghtonegun";
    public void boughtGun()
    {
        PlayerPrefs.SetInt(boughtOneGunKey, 1);
    }

    public bool BounghtOneGun
    {
        get {
            // Written as 0 when absent, so the flag defaults to no gun bought.
            if (!PlayerPrefs.HasKey(boughtOneGunKey))
                PlayerPrefs.SetInt(boughtOneGunKey, 0);

            return PlayerPrefs.GetInt(boughtOneGunKey) == 1; }
    }
}
