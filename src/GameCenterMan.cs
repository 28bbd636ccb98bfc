/*
 * Keeps a static instance set in Awake; Start polls once a second until PrivacyPolicyInfo.IsAgree
 * is true, and ReportScore only writes the score to the log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterMan : MonoBehaviour
{
    public static GameCenterMan inst;
    private void Awake()
    {
        inst = this;
    }
    IEnumerator Start()
    {
        while(!PrivacyPolicyInfo.IsAgree)
        {
            yield return new WaitForSeconds(1);
        }
    }
    private void ReportAchievement()
    {
    }

    public void showLeaderboard()
    {
    }

    const string leaderboardID = "com.galdemex.24kduck.toplevelsreg";
    public void ReportScore(long score)
    {
        Debug.Log("report score: " + score);
    }
}
