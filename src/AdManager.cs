using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Single persistent instance that shows Unity Ads placements and reports each outcome through
/// finishedAd, skippedAd or failedAd.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager inst;
    bool unityAdsInitialized = false;

    // Game IDs for iOS and Android respectively. You can find them in the dashboard on the website: https://unityads.unity3d.com/integration/site/dashboard/
    string iosGameID = "YOUR_IOS_GAME_ID";
    string androidGameID = "YOUR_ANDROID_GAME_ID";
    string skippableKey = "showskippableamount";
    string hasAdsKey = "hasads";
    public bool showingAd = false;
    public event System.Action finishedAd;
    public event System.Action skippedAd;
    public event System.Action failedAd;
    private void Awake()
    {
        // The first instance becomes inst; later copies are destroyed so only one object receives
        // ad callbacks.
        if(inst == null)
        {
            inst = this;
        }
        else if(inst != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(checkInternetConnection());
    }

    IEnumerator checkInternetConnection()
    {
        float timeCheck = 0.5f;
        // Retries until a request succeeds, with attempts at least 0.5 s apart. A failure after
        // 0.2 s waits 0.3 s more; one after 0.7 s retries at once.
        while (!unityAdsInitialized)
        {
            using WWW www = new WWW("https://galdemex.com");
            float t1 = Time.fixedTime;
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
#if UNITY_IOS
                Advertisement.Initialize(iosGameID);
#else
                Advertisement.Initialize(androidGameID);
#endif
                unityAdsInitialized = true;
                Debug.Log("Ads Initialized. There is an internet connection!");
                break;
            }
            else
            {
                Debug.Log("Error with accessing internet connection: " + www.error);
            }

            float elapsed = Time.fixedTime - t1;
            if (elapsed < timeCheck)
            {
                yield return new WaitForSeconds(timeCheck - elapsed);
            }
        }

        Debug.Log($"Ads should be initialized for now: {unityAdsInitialized}");
    }
    public void ShowSkippableAd()
    {
        // Check if UnityAds ready before calling Show method:
        Debug.Log(
            $"Platform is {(Advertisement.isSupported ? "" : "not ")}supported\n" +
            $"Unity Ads {(Advertisement.isInitialized ? "" : "not ")}initialized");

        // When the placement is not ready, failedAd fires at once and showingAd stays false.
        if (!Advertisement.IsReady("video"))
        {
            Debug.Log("placement state: " + Advertisement.GetPlacementState("video").ToString());
            Debug.Log("Ads not ready for placement 'video'");
            failedAd?.Invoke();
            return;
        }
        ShowOptions so = new ShowOptions { resultCallback = HandleShowResult };
        // Set before Show and cleared in HandleShowResult whatever the result.
        showingAd = true;
        Advertisement.Show("video", so);
    }

    public void ShowRewardedAd()
    {
        // Check if UnityAds ready before calling Show method:
        Debug.Log(
            $"Platform is {(Advertisement.isSupported ? "" : "not ")}supported\n" +
            $"Unity Ads {(Advertisement.isInitialized ? "" : "not ")}initialized");

        if (!Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("placement state: " + Advertisement.GetPlacementState("rewardedVideo").ToString());
            Debug.Log("Ads not ready for placement 'rewardedVideo'");
            failedAd?.Invoke();
            return;
        }
        ShowOptions so = new ShowOptions { resultCallback = HandleShowResult };
        showingAd = true;
        Advertisement.Show("rewardedVideo", so);
    }


    /// <summary>
    /// Shared by both placements, so subscribers cannot tell a skippable result from a rewarded
    /// one.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                finishedAd?.Invoke();
                break;
            case ShowResult.Skipped:
                skippedAd?.Invoke();
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                failedAd?.Invoke();
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        // Cleared only after the events run, so handlers still see showingAd as true.
        showingAd = false;
    }

    /// <summary>
    /// Reading this resets the counter whenever it returns true. With a threshold of 2, two
    /// incSkippableAmount calls make the next read true, and counting restarts from 0.
    /// </summary>
    public bool HaveToShowSkippable
    {
        get
        {
            if (!HaveAds)
            {
                Debug.Log("skippable ads are bought out");
                return false;
            }
            if (!PlayerPrefs.HasKey(skippableKey))
            {
                PlayerPrefs.SetInt(skippableKey, 0);
            }
            int levelsToShowAd = 2;
            if (amountToShowSkippable >= levelsToShowAd)
            {
                Debug.Log("gotta show ad now");
                PlayerPrefs.SetInt(skippableKey, 0);
                return true;
            }
            Debug.Log("not showing yet: " + amountToShowSkippable);
            return false;
        }
    }

    int amountToShowSkippable
    {
        get
        {
            if (!PlayerPrefs.HasKey(skippableKey))
            {
                PlayerPrefs.SetInt(skippableKey, 0);
            }
            return PlayerPrefs.GetInt(skippableKey);
        }
    }

    /// <summary>
    /// Once ads are bought off, the counter stops growing.
    /// </summary>
    public void incSkippableAmount()
    {
        if (!HaveAds)
        {
            Debug.Log("skippable ads are bought out");
            return;
        }
        PlayerPrefs.SetInt(skippableKey, amountToShowSkippable + 1);
    }



    /// <summary>
    /// A missing key counts as ads enabled and is stored as 1. Any other stored value means ads
    /// were bought off.
    /// </summary>
    public bool HaveAds
    {
        get
        {
            if (!PlayerPrefs.HasKey(hasAdsKey))
            {
                PlayerPrefs.SetInt(hasAdsKey, 1); //true
            }
            return PlayerPrefs.GetInt(hasAdsKey) == 1;
        }
    }

    public void removeAds()
    {
        PlayerPrefs.SetInt(hasAdsKey, 0); //false

    }

    public bool CanShowRewardedAd()
    {
        return CanShowAd("rewardedVideo");
    }

    public bool CanShowInterstitialAd()
    {
        return CanShowAd("video");
    }

    /// <summary>
    /// Besides returning false, opens the error screen with the placement state.
    /// </summary>
    private bool CanShowAd(string placementId)
    {
        if (!Advertisement.IsReady(placementId))
        {
            string advState = Advertisement.GetPlacementState(placementId).ToString();
            Debug.Log("placement state: " + advState);
            Debug.Log($"Ads not ready for placement '{placementId}'");

            if (!string.IsNullOrEmpty(advState))
            {
                ErrorScreen.inst.initOpen(ErrorMessageType.info, advState);
            }
            return false;
        }
        return true;
    }


}
