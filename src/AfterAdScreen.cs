/*
 * Shows a short notice after an ad only once the codeless in-app purchase listener has finished
 * initialising, and hides it again two seconds later.
 */
using UnityEngine.Purchasing;

public class AfterAdScreen : UiScreen
{

    public static AfterAdScreen inst;

    private void Awake()
    {
        inst = this;
    }
    public override void open()
    {
        if (!CodelessIAPStoreListener.initializationComplete) return;

        base.open();
        // The timer calls close by its method name, so renaming close would quietly stop the
        // screen from hiding itself.
        Invoke("close", 2f);
    }

    public void removeAdsClick()
    {
        close();
        SuitsScreen.inst.open();
    }

}
