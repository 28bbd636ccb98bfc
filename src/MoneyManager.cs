/*
 * Keeps the coin balance in PlayerPrefs and spawns collectible coins. createCoin instantiates a
 * coin, starts its throw and listens for its pickup, which detaches the handler and adds one coin.
 * Spending is refused with a log when the balance is short. The affordability checks scan a shop
 * category for an unowned coin item with a nonzero price within the balance.
 */
using UnityEngine;

public class MoneyManager : MonoBehaviour
{
    public static MoneyManager inst;

    [SerializeField]
    public ScrObj_MoneyBook moneyBook;

    private string coinsKey = "coins-amount";

    [SerializeField]
    private Coin coinInst;

    private int levelCoinsAmount;
    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        Player.inst.playerReadyevent += onPlayerReady;
    }

    private void onPlayerReady()
    {
        levelCoinsAmount = 0;
    }

    private void onCoinFinished(Coin c)
    {
        // Each coin reports once before it is destroyed, so the handler detaches from it here.
        c.finishedEvent -= onCoinFinished;

        addCoins(1);
    }

    public void createCoin(Vector3 pos, Vector3 dir)
    {
        var coin = Instantiate(coinInst, pos, Quaternion.identity);
        coin.init(pos, dir);
        // Subscribing after init still catches the event, because finishedEvent only fires from
        // pickUp, not from the throw.
        coin.finishedEvent += onCoinFinished;
    }

    #region Accessors

    private void setCoinsAmount(int amount)
    {
        PlayerPrefs.SetInt(coinsKey, amount);
    }

    public void addCoins(int amount)
    {       
        setCoinsAmount(CoinsAmount + amount);

        MenuSfx.inst.playAddCoinsSfx();

    }

    public int CoinsAmount { get { return PlayerPrefs.GetInt(coinsKey, 0); } }

    public void spendCoins( int amount)
    {
        // A short balance leaves the stored amount unchanged; 5 coins against a cost of 8 logs and
        // returns.
        if (CoinsAmount < amount)
        {
            Debug.Log("not enough coins(" + CoinsAmount + ") to spend (" + amount);
            return;
        }
        setCoinsAmount(CoinsAmount - amount);
    }  
    
    // looking for a gun that player can afford
    public bool canAffordGun()
    {
        var allGunItems = Shop.inst.getItemsForCategory(ShopCategory.guns);
        return canAffordInCategory(allGunItems);
    }

    private bool canAffordInCategory(ScrObj_ShopItem [] items)
    {
        // Free and already purchased items are skipped, so true means something new can be bought
        // with coins.
        foreach (var item in items)
            if (item.paymentType == PaymentType.Coin && // consumes coins
                CoinsAmount >= item.price)// can affort
                    if (!item.price.Equals(0))  // not shet for free
                        if (!item.IsPurchased)  // did not purchased yet
                            return true;
        return false;
    }

    public bool canAffordHat()
    {
        var allHatItems = Shop.inst.getItemsForCategory(ShopCategory.hats);
        return canAffordInCategory(allHatItems);
    }  

    
    public bool canAffordShirt()
    {
        var allShirtItems = Shop.inst.getItemsForCategory(ShopCategory.shirts);
        return canAffordInCategory(allShirtItems);
    }   

    #endregion
}
