/*
 * A single popup for errors, warnings and info messages. It sets an icon by message type and the
 * given text, then opens. The helper methods supply the fixed texts for ad failures and the
 * missing-ad case, and pass purchase failure reasons through unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ErrorScreen : UiScreen
{
    public static ErrorScreen inst;
    [SerializeField]
    private TMP_Text errorMessage;
    [SerializeField]
    [Space(20)]
    private Image iconImg;
    [SerializeField]
    private Sprite errorSprite;
    [SerializeField]
    private Sprite warningSprite;
    [SerializeField]
    private Sprite infoSprite;
    private void Awake()
    {
        inst = this;
    }
    public void closeBtn()
    {
        MenuSfx.inst.playCloseWindowSfx();
        close();
    }
    public void initOpen(ErrorMessageType msgType, string msg)
    {
        // If the type matches none of the three branches, the icon from the previous message is
        // kept.
        if (msgType == ErrorMessageType.error)
        {
            iconImg.sprite = errorSprite;
        }
        else if (msgType == ErrorMessageType.warning)
        {
            iconImg.sprite = warningSprite;
        }
        else if (msgType == ErrorMessageType.info)
        {
            iconImg.sprite = infoSprite;
        }
        errorMessage.text = msg;
        // The text and icon are set before opening, so the screen never shows the previous
        // message.
        open();
    }

    public void showFailedAd()
    {
		initOpen(ErrorMessageType.error, "Ads failed to finish successfully :(");
	}

    public void showNoAdsAvailable()
	{
        initOpen(ErrorMessageType.info, "No Ads available to show. Please try again later");
	}

    public void showFailedInAppPurchase(string purchaseFailReason)
	{
        initOpen(ErrorMessageType.error, purchaseFailReason);
	}
}
