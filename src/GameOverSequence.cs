/*
 * When the player's avatar dies, slows time to 0.4 for one scaled second, about 2.5 real seconds,
 * then restores normal speed and raises doneEvent.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameOverSequence : MonoBehaviour
{
    public static GameOverSequence inst;
    public event Action doneEvent;
    private void Awake()
    {
        inst = this;
    }
    private void Start()
    {
        // Player.inst must already exist when Start runs.
        Player.inst.avatarDiedEvent += onAvatarDied;
    }

    private void onAvatarDied()
    {
        StartCoroutine(gameOverSequenceProcess());
    }

    IEnumerator gameOverSequenceProcess()
    {

        Time.timeScale = 0.4f;
        yield return new WaitForSeconds(1);
        Time.timeScale = 1;
        if (doneEvent != null) doneEvent();
    }
}
