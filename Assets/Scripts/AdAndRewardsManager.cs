/*
 * Shows rewarded video ads, trying Unity Ads first and falling back to AdColony, and grants the
 * reward that matches the kind of ad requested. Start initializes both providers and wires their
 * completion callbacks, HandleShowResult for Unity Ads and OnAdColonyRewardedVideoResult for
 * AdColony, into onSuccessfulPlayAdHandler. Each public Show method stores the requested kind in
 * videoAdType just before showing, and the completion handler reads that shared field, so the most
 * recent Show call decides which reward is paid. Energy refills call scene singletons directly,
 * while random and double rewards are passed on through events that other objects subscribe to.
 * Every attempt also plays a button sound and logs an analytics event tagged by provider.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;


public class AdAndRewardsManager : MonoBehaviour
{
    public GameObject go;
    /// <summary>
    /// Placement name used by every IsReady and Show call to Unity Ads below.
    /// </summary>
    string zoneID = "rewardedVideo";
    string gameId = "UNITY_ADS_GAME_ID";
    public string zoneId = "rewardedVideo";
    /// <summary>
    /// Passed to Advertisement.Initialize as its test-mode flag.
    /// </summary>
    bool enableTestMode = false;

    //AdColony
    string _appID = "ADCOLONY_APP_ID";
    /// <summary>
    /// Passed to AdColony.Configure along with the app ID and a one-element array holding the
    /// rewarded zone.
    /// </summary>
    string _storeDef = "version:1.0,store:google";
    string adColonyRewardedZoneID = "ADCOLONY_ZONE_ID";

    /// <summary>
    /// Each value selects one branch in onSuccessfulPlayAdHandler.
    /// </summary>
    enum UnityAdType { UNITY_AD_ENERGY_REFILL, UNITY_AD_DOUBLE_REWARD, UNITY_AD_RANDOM_REWARD }

    /// <summary>
    /// Built once in initUnityAds; its resultCallback sends every Unity Ads show result to
    /// HandleShowResult.
    /// </summary>
    ShowOptions options;
    /// <summary>
    /// Written by each Show method before the ad starts and read only when a provider reports
    /// completion.
    /// </summary>
    UnityAdType videoAdType;


    //EventHandler
    public event Action onRandomItemVideoAdComplete;
    public event Action onDoubleRewardAdComplete;
    /// <summary>
    /// The count goes up when a double reward ad starts, not when it finishes, so a skipped or
    /// failed video still uses up an attempt; with maxPlayTime at 2, a third call does nothing at
    /// all.
    /// </summary>
    int doubleRewardPlayTimeCount = 0;
    int maxPlayTime = 2;

    //Analytic
    AnalyticsManager analytics;


    void initUnityAds()
    {
        // Initialize runs only on supported platforms, but options is built either way so that any
        // later Show call has a result callback.
        if (Advertisement.isSupported)
        {
            gameId = "UNITY_ADS_GAME_ID";
            Advertisement.Initialize(gameId, enableTestMode);
        }

        options = new ShowOptions();
        options.resultCallback = HandleShowResult;
    }

    void initAdColony()
    {
        _storeDef = "version:1.0,store:google";
        _appID = "ADCOLONY_APP_ID";
        adColonyRewardedZoneID = "ADCOLONY_ZONE_ID";

        _storeDef = "version:1.0,store:google";
        _appID = "ADCOLONY_APP_ID";
        adColonyRewardedZoneID = "ADCOLONY_ZONE_ID";

        // The result callback is registered before Configure so that rewarded results are always
        // routed here.
        AdColony.OnV4VCResult = OnAdColonyRewardedVideoResult;
        AdColony.Configure(_storeDef, _appID, new string[1] { adColonyRewardedZoneID });
    }

    /// <summary>
    /// The name and amount that AdColony reports are ignored; the reward is chosen from
    /// videoAdType, as it is for Unity Ads.
    /// </summary>
    void OnAdColonyRewardedVideoResult(bool success, string name, int amount)
    {
        if (success)
        {
            onSuccessfulPlayAdHandler();
        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
        }
    }

    void Start()
    {
        initUnityAds();
        initAdColony();

        Debug.Log("Parent: " + gameObject.name);
    }


    void logEvent(string category, string action, string label)
    {
        // The lookup is cached once it finds an AnalyticsManager; if none exists, the event is
        // dropped and the search runs again on the next call.
        if (analytics == null)
            analytics = FindObjectOfType<AnalyticsManager>();
        if (analytics)
            analytics.LogEvent(category, action, label);
    }


    /*
    * ENERGY REFILL
    */
    public void ShowEnergyRefillAd()
    {
        // Unity Ads is used when initialized and the placement is ready; otherwise AdColony is
        // tried, and if neither has a video, an error sound plays.
        if (Advertisement.isInitialized && Advertisement.IsReady(zoneID))
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

            logEvent("Video Ads", "Play", "Refill Ad");

            videoAdType = UnityAdType.UNITY_AD_ENERGY_REFILL;
            Advertisement.Show(zoneID, options);
        }
        else if (AdColony.IsV4VCAvailable(adColonyRewardedZoneID))
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

            logEvent("Video Ads AC", "Play", "Refill Ad");

            videoAdType = UnityAdType.UNITY_AD_ENERGY_REFILL;
            AdColony.ShowV4VC(false, adColonyRewardedZoneID);
        }
        else
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
            Debug.Log("Refill Video is not ready :(");
        }
    }

    /*
    * DOUBLE REWARD
    */
    public void ShowDoubleRewardsAd()
    {
        // Once the cap is reached, the call returns silently, with no sound and no log.
        if (doubleRewardPlayTimeCount < maxPlayTime)
        {
            if (Advertisement.isInitialized && Advertisement.IsReady(zoneID))
            {
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

                logEvent("Video Ads", "Play", "Double Reward Ad");

                doubleRewardPlayTimeCount++;
                videoAdType = UnityAdType.UNITY_AD_DOUBLE_REWARD;
                Advertisement.Show(zoneID, options);
            }
            else if (AdColony.IsV4VCAvailable(adColonyRewardedZoneID))
            {
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

                logEvent("Video Ads AC", "Play", "Double Reward Ad");

                doubleRewardPlayTimeCount++;
                videoAdType = UnityAdType.UNITY_AD_DOUBLE_REWARD;
                AdColony.ShowV4VC(false, adColonyRewardedZoneID);
            }
            else
            {
                if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
                Debug.Log("Refill Video is not ready :(");
            }
        }
    }

    public void ShowRandomGatchaAd()
    {
        if (Advertisement.isInitialized && Advertisement.IsReady(zoneID))
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

            logEvent("Video Ads", "Play", "Random Gatcha Ad");

            videoAdType = UnityAdType.UNITY_AD_RANDOM_REWARD;
            Advertisement.Show(zoneID, options);
        }
        else if (AdColony.IsV4VCAvailable(adColonyRewardedZoneID))
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonClick();

            logEvent("Video Ads AC", "Play", "Random Gatcha Ad");

            videoAdType = UnityAdType.UNITY_AD_RANDOM_REWARD;
            AdColony.ShowV4VC(false, adColonyRewardedZoneID);
        }
        else
        {
            if (SoundManager.Instance) SoundManager.Instance.PlayButtonErrorClick();
            Debug.Log("Getcha Video is not ready :(");
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only Finished leads to a reward; Skipped and Failed only write to the log.
        switch (result)
        {
            case ShowResult.Finished:
                onSuccessfulPlayAdHandler();
                break;

            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;

            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }

    private void onSuccessfulPlayAdHandler()
    {
        // Dispatches on the kind set by the last Show call, whichever provider played the ad.
        if (videoAdType == UnityAdType.UNITY_AD_ENERGY_REFILL)
        {
            // Each singleton is checked on its own, so the refill still reaches whichever of the
            // two exists.
            if (SceneManager.instance) SceneManager.instance.ReloadEnergyAfterVideoPlayComplete();
            if (InGameEnergyManager.Instance) InGameEnergyManager.Instance.OnVideoAdRewardsComplete();
        }
        else if (videoAdType == UnityAdType.UNITY_AD_RANDOM_REWARD)
        {
            // Subscribers to this event grant the random item.
            onRandomItemVideoAdComplete();
        }
        else if (videoAdType == UnityAdType.UNITY_AD_DOUBLE_REWARD)
        {
            onDoubleRewardAdComplete();
        }
    }
}
