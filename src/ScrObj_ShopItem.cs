/*
 * Base asset for shop items: ownership is a 1/0 PlayerPrefs flag under prefsKey, and subclasses
 * decide what apply does. purchase checks the balance and returns early for Free and Suits items,
 * with Suits opening the suits screen. Other items are bought, cost coins when paid in coins, then
 * applied.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class ScrObj_ShopItem : ScriptableObject
{
    public ShopCategory category;
    public Sprite icon;
    public bool consumable;

    [Space(10)]
    public string title = "Title";
    public string description = "Description";

    [Space(10)]
    public string prefsKey;

    public PaymentType paymentType;
    public string inappCode;
    public int price;


    public abstract void apply();

    public virtual void buy()
    {
        // Consumable items store no ownership flag, so they can be bought again.
        if (consumable)
            return;
        PlayerPrefs.SetInt(prefsKey, 1);
    }

    public bool purchase()
    {
        if (!hasEnoughtMoney())
        {
            Debug.Log("not enough money");            
            return false;
        }
        

        if (paymentType.Equals(PaymentType.Free))
            return true;        

        if (paymentType.Equals(PaymentType.Suits))
        {
            SuitsScreen.inst.open();
            return true;
        }

        // The balance was checked above, so after ownership is recorded spendCoins takes the full
        // price.
        buy();

        if (paymentType.Equals(PaymentType.Coin))
            MoneyManager.inst.spendCoins(price);

        apply();
        return true;
    }

    protected virtual bool checkPurchased()
    {       
        // An item of a paid type priced 0, e.g. a Coin or Watch item, counts as owned without a
        // stored flag.
        if (price.Equals(0) && !paymentType.Equals(PaymentType.Free) && !paymentType.Equals(PaymentType.Suits))
        {
            return true;
        }

        if (!PlayerPrefs.HasKey(prefsKey))
            PlayerPrefs.SetInt(prefsKey, 0);
        return PlayerPrefs.GetInt(prefsKey) == 1;
    }

    #region Accessors 
    public bool IsPurchased { get { return checkPurchased(); } }


    public bool hasEnoughtMoney()
    {
        if (paymentType.Equals(PaymentType.Free) || paymentType == PaymentType.Suits)
            return true;

        // Only Coin items are compared with the balance; Watch items return false here.
        return paymentType.Equals(PaymentType.Coin) && !(price > MoneyManager.inst.CoinsAmount);
    }

    public string getPrice()
    {
        // For Free items the text is the store's localized price for inappCode.
        if (paymentType.Equals(PaymentType.Free))
        {
            return CodelessIAPStoreListener.Instance.GetProduct(inappCode).metadata.localizedPriceString;
        }

        if (paymentType == PaymentType.Suits)
            return "IN A BUNDLE";

        return price.ToString();
    }

    public void reset()
    {
        PlayerPrefs.SetInt(prefsKey, 0);
    }
    #endregion
}
