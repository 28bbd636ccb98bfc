using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopRulesTests
{
    static T Item<T>(string key, PaymentType payment, int price) where T : ScrObj_ShopItem
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.prefsKey = key;
        item.paymentType = payment;
        item.price = price;
        return item;
    }

    [Fact]
    public void CoinItemsPricedZeroAreOwnedAndOthersGoByTheStoredFlag()
    {
        PlayerPrefs.DeleteAll();
        Assert.True(Item<ScrObj_Skin>("HAT_NONE", PaymentType.Coin, 0).IsPurchased);
        var suit = Item<ScrObj_Skin>("SHIRT_SUIT", PaymentType.Suits, 0);
        var cap = Item<ScrObj_Skin>("HAT_CAP", PaymentType.Coin, 15);
        Assert.False(suit.IsPurchased);
        Assert.False(cap.IsPurchased);
        PlayerPrefs.SetInt("HAT_CAP", 1);
        Assert.True(cap.IsPurchased);
        cap.reset();
        Assert.False(cap.IsPurchased);
    }
}
