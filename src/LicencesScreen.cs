/*
 * A licences panel with only a close button, opened on top of the settings screen.
 */
using UnityEngine;

public class LicencesScreen : UiScreen
{

    public static LicencesScreen inst;


    private void Awake()
    {
        inst = this;
    }


    public void closeBtn()
	{
        MenuSfx.inst.playCloseWindowSfx();
        close();
	}

}
