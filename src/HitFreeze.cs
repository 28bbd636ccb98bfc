/*
 * Freezes the game by setting time scale to 0, waits the given seconds in real time and then sets
 * the scale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitFreeze : MonoBehaviour
{
    public static HitFreeze inst;
    private void Awake()
    {
        inst = this;
    }
    public void FreezeGame( float time)
    {
        StartCoroutine(HitFreezeProcess(time));
    }

    IEnumerator HitFreezeProcess(float time)
    {
        Time.timeScale = 0f;

        float pauseEndTime = Time.realtimeSinceStartup + time;
        // Real time is used because scaled waits would never end while time scale is 0.
        while (Time.realtimeSinceStartup <= pauseEndTime)
        {
            yield return null;
        }

        Time.timeScale = 1f;
    }
}
