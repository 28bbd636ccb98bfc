/*
 * The privacy consent screen. It shows at start only while consent has not been given. Accepting
 * it stores the consent, closes the screen and opens the main menu.
 */
using UnityEngine;

public class PrivacyPolicyScreen : UiScreen
{

    public static PrivacyPolicyScreen inst;

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        // This is the inverse of MenuScreen's start check, so one of the two is shown.
        if (PrivacyPolicyInfo.IsAgree)
            close();
        else
            open();
    }

    public void readMoreBtnClick()
	{
        MenuSfx.inst.playButtonSfx();
        Application.OpenURL("https://sampledev.example/privacy.txt");
	}
    public void yesagreeBtnClick()
	{
        MenuSfx.inst.playButtonSfx();
        // Consent is stored before switching screens, so later starts skip this screen.
        PrivacyPolicyInfo.IsAgree = true;
        close();
        MenuScreen.inst.open();
	}
}
