/*
 * Screen that offers two in-app purchase suit bundles, each with a buy control and a done marker.
 * open sets which control is visible from each bundle's purchased flag, and purchaseSuccess does
 * the same again after a sale. While the screen is open, Update copies each product's localized
 * store price into its label once the codeless IAP listener has finished initialising.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Purchasing;
using TMPro;

public class SuitsScreen : UiScreen {

	public static SuitsScreen inst;

    public TMP_Text yellowSuitPrice;
    public TMP_Text goldenSuitPrice;

    public IAPButton yellowSuitBtn;
    public IAPButton goldenSuitBtn;

    [Space(20)]
    public ScrObj_Bundle yellowSuitBundle;
    public Transform buyBtnYellowSuitTr;
    public Transform doneYellowSuitTr;

    [Space(10)]
    public ScrObj_Bundle goldenSuitBundle;
    public Transform buyBtnGoldenSuitTr;
    public Transform doneGoldenSuitTr;

	private void Awake () {
		inst = this;
	}
	
	public void closeBtn () {
		close();
	}

    public override void open () {
        updateButtons();
        base.open();
    }

    private void updateButtons () {
        // The buy and done controls are opposites, so exactly one of them is shown for each
        // bundle.
        buyBtnYellowSuitTr.gameObject.SetActive(!yellowSuitBundle.IsPurchased);
        doneYellowSuitTr.gameObject.SetActive(yellowSuitBundle.IsPurchased);

        buyBtnGoldenSuitTr.gameObject.SetActive(!goldenSuitBundle.IsPurchased);
        doneGoldenSuitTr.gameObject.SetActive(goldenSuitBundle.IsPurchased);
    }

    private void Update () {
        if (!isOpen) return;

        // Products can't be read from the listener before initialization, so the price labels keep
        // their current text until then.
        if (!CodelessIAPStoreListener.initializationComplete) {
            return;
        }

        yellowSuitPrice.text = CodelessIAPStoreListener.Instance.GetProduct(yellowSuitBtn.productId).metadata.localizedPriceString;
        goldenSuitPrice.text = CodelessIAPStoreListener.Instance.GetProduct(goldenSuitBtn.productId).metadata.localizedPriceString;
    }

    /// <summary>
    /// Let Shop handle the product first, then refresh so the bought bundle shows its done state.
    /// </summary>
    public void purchaseSuccess (Product product) {
        Shop.inst.successfulIapPurchase(product);
        updateButtons();
    }

    public void purchaseFail (Product product, PurchaseFailureReason reason) {
        // A cancel by the user shows no error. Every other failure reason is shown by its name.
        if (!reason.Equals(PurchaseFailureReason.UserCancelled)) {
            ErrorScreen.inst.showFailedInAppPurchase(reason.ToString());
        }
    }
}
