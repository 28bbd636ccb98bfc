/*
 * A promotion popup with a name label, a get button that plays a sound, and a close button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class PromoScreen : UiScreen
{
    public static PromoScreen inst;
    public TMP_Text promoName;

    private void Awake()
    {
        inst = this;
    }

    public void closeBtn()
    {
        close();
        // Closing returns to the main menu.
        MenuScreen.inst.open();
    }

    public void getBtn()
    {
        MenuSfx.inst.playButtonSfx();
    }

    public void setupPromo()
    {
        
    }
}
