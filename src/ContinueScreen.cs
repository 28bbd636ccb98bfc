/*
 * Offers the player one rewarded-ad continue after the game-over sequence, with a four-second
 * countdown bar. A coroutine drains the bar and reveals the decline button partway through. It
 * falls through to the decline path when the bar runs out. Watching the ad to the end revives the
 * player and returns to the game screen. A failed or skipped ad, or declining, sends the player to
 * the game-over screen instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ContinueScreen : UiScreen
{
    public static ContinueScreen inst;

    public Image continueBar;

    [Space(20)]
    public Transform noThanksHolder;
    
    /// <summary>
    /// Seconds left on the countdown at which the decline button appears; with the default of 3, it
    /// shows about one second after opening.
    /// </summary>
    public float noThanksDelay = 3f;

    private IEnumerator timerCor;

    private void Awake()
    {
        inst = this;
    }
    private void Start()
    {
        // The screen opens only when the player can still be saved, so a second death goes
        // straight past it.
        GameOverSequence.inst.doneEvent += onDoneGameOverSequence;
    }

	private void onDoneGameOverSequence()
	{
        if (Player.inst.CanSave)
            open();
    }

    public override void open()
    {
        noThanksHolder.gameObject.SetActive(false);
        base.open();
        
        // Any countdown already running is stopped first, so reopening never leaves two coroutines
        // writing to the bar.
        stopTimer();
        timerCor = timer();
        StartCoroutine(timerCor);
    }

    private IEnumerator timer()
    {
        float time = 4f;
        // Example: at time 2 the bar fill is 2 / 4 = 0.5. Once time drops below zero, the loop
        // ends and the player is treated as having declined.
        while (time >= 0f)
        {
            if (time < noThanksDelay &&
                !noThanksHolder.gameObject.activeInHierarchy)
                noThanksHolder.gameObject.SetActive(true);
            continueBar.fillAmount = Mathf.Clamp01(time / 4f);
            time -= Time.deltaTime;
            yield return null;
        }

        // The field is cleared before calling nothanksBtn, so its stopTimer call does not try to
        // stop the coroutine that is making the call.
        timerCor = null;
        nothanksBtn();
    }
    private void stopTimer()
	{
        if (timerCor != null)
            StopCoroutine(timerCor);
        timerCor = null;
    }

	public void nothanksBtn()
    {
        MenuSfx.inst.playButtonSfx();
        close();
        Player.inst.doNotSaveMe();
        GameOverScreen.inst.open();
        stopTimer();
    }

    public void continueBtn()
    {
        MenuSfx.inst.playButtonSfx();

		// With no ad available, the button does nothing and the countdown keeps running.
		if (!AdManager.inst.CanShowRewardedAd()) return;
        stopTimer();

		AdManager.inst.finishedAd += onAdSuccess;
		AdManager.inst.failedAd += onAdFail;
		// A skipped ad counts the same as a failed one, so there is no revive.
		AdManager.inst.skippedAd += onAdFail;

		AdManager.inst.ShowRewardedAd();
	}

	private void unsubAd()
	{
		AdManager.inst.finishedAd -= onAdSuccess;
		AdManager.inst.failedAd -= onAdFail;
		AdManager.inst.skippedAd -= onAdFail;
	}
	private void onAdFail()
	{
		// Every handler removes all three subscriptions first, so a later ad shown by another
		// screen cannot trigger this screen's revive or game-over path.
		unsubAd();
		close();
		Player.inst.doNotSaveMe();
		GameOverScreen.inst.open();
	}
	private void onAdSuccess()
	{
		unsubAd();
		Player.inst.saveMe();
		close();
		GameScreen.inst.open();
	}
}
