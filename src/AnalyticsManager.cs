/*
 * Collects gameplay, coin-shop and video-ad analytics and forwards every event and user property
 * to each implementation returned by AnalyticsImplFactory, so callers never deal with those
 * backends directly. Awake builds the implementation list, creates a session id, loads or
 * initialises the persisted per-user record, logs device and session properties, saves the record
 * and fires the first-start event, then subscribes to rank and coin changes from
 * PlayerDataManager. Game code calls the public methods at each stage. The one-shot "first time"
 * events fire only while their flag in the saved record is still set, and then clear it. The
 * record is written back on pause and on destroy unless DebugClearUserData has run.
 */
using Firebase;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;
using VideoAds;
using System;
using System.IO;

public class AnalyticsManager : Misavan.Singleton<AnalyticsManager>
{
    /// <summary>
    /// Filled in Awake. LogEvent and LogUserData fan out to these in list order, so neither may be
    /// called before Awake has built the list.
    /// </summary>
    List<BaseAnalyticsImpl> impls;
    /// <summary>
    /// Persisted per-user counters and one-shot flags, loaded from FilePath in Awake and serialized
    /// with JsonUtility in SaveUserData.
    /// </summary>
    UserAnalyticData userData;

    /// <summary>
    /// Appended directly to Application.persistentDataPath, which is why it keeps its leading
    /// slash.
    /// </summary>
    const string userDataPath = "/UserDataA.json";
    /// <summary>
    /// Replaced by a new GUID in Awake. GetStandardParameters attaches it to every event, so all
    /// events from one run share the same id.
    /// </summary>
    string sessionId = "empty";

    /// <summary>
    /// Counts successful video ads in this run only. Unlike videoAdsWatchedTotal it is never saved,
    /// so it restarts at zero on each launch.
    /// </summary>
    int videoAdsWatchedSession = 0;

    /// <summary>
    /// Set by DebugClearUserData, so the deleted file is not written back in the same run.
    /// </summary>
    bool isUserDataCleared = false;

    /// <summary>
    /// Prefixes for the video-ad event names. A placement missing from this map makes the VideoAd*
    /// methods throw KeyNotFoundException on lookup.
    /// </summary>
    Dictionary<VideoAdsManager.VideoPlacement, string> videoStrings = new Dictionary<VideoAdsManager.VideoPlacement, string> {
        { VideoAdsManager.VideoPlacement.ChargeBoosterPopup, "petChargeScreen" },
        { VideoAdsManager.VideoPlacement.NoMovesChargeBoosterPopup, "gameOverPetChargeScreen" },
        { VideoAdsManager.VideoPlacement.UnlockPetPopup, "petPurchaseScreen" },
        { VideoAdsManager.VideoPlacement.MainMenuButton, "mainScreen" },
    };

    string FilePath
    {
        get { return Application.persistentDataPath + userDataPath; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Must run before any LogUserData or LogEvent call below, because those calls iterate this
        // list.
        impls = new AnalyticsImplFactory().GetImpls();

        sessionId = System.Guid.NewGuid().ToString();

        // An existing file means a returning user: counters and flags are restored, and the
        // install-time properties are not logged again.
        if (File.Exists(FilePath))
        {
            try
            {
                string jsonData = File.ReadAllText(FilePath);
                userData = JsonUtility.FromJson<UserAnalyticData>(jsonData);
            }
            catch (Exception e)
            {
                // A corrupt or unreadable file is only logged. Awake continues with userData as it
                // stood, and SaveUserData later overwrites the file.
                Debug.LogError("Error while trying to read UserAnalyticData : " + e.Message + " : " + e.StackTrace);
            }
        }
        else
        {
            // First launch: the install-time properties are sent once. userRank uses Rank + 1, the
            // same offset as OnRankUp, so a Rank of 0 is reported as 1.
            userData.Init();

            LogUserData("userId", userData.userId);
            LogUserData("firstLaunchTimestamp", CurrentTimestamp);
            LogUserData("operatingSystem", Application.platform);
            LogUserData("osVersion", SystemInfo.operatingSystem);
            LogUserData("deviceModel", SystemInfo.deviceModel);
            LogUserData("userRank", PlayerDataManager.Rank + 1);
        }

        // Sent on every launch, so version changes are reported for returning users too.
        LogUserData("clientVersion", Application.version);

        // The country is fetched only until one has been stored. RequestLocation runs
        // asynchronously, so the value usually arrives after the SaveUserData below and reaches
        // disk on a later save.
        if (string.IsNullOrEmpty(userData.userCountry))
        {
            StartCoroutine(RequestLocation());
        }

        // Incremented before the save, so the persisted count includes this session.
        userData.sessionsPlayed++;
        LogUserData("sessionsPlayed", userData.sessionsPlayed);

        SaveUserData();

        // Runs after the save, so clearing firstSession here reaches disk only on the next pause
        // or destroy.
        GameStart();

        PlayerDataManager.OnRankUp += OnRankUp;
        PlayerDataManager.OnCoinChanged += OnCoinChanged;
    }

    /// <summary>
    /// Deletes the saved record and blocks every later SaveUserData in this run. The in-memory
    /// userData is untouched, so events keep the old userId until the next launch.
    /// </summary>
    public void DebugClearUserData()
    {
        System.IO.File.Delete(FilePath);
        isUserDataCleared = true;
    }

    #region Game Session

    /// <summary>
    /// Every first-time method in this region follows the same pattern: log the event with the
    /// standard parameters once, then clear the flag so later calls do nothing.
    /// </summary>
    void GameStart()
    {
        if (userData.firstSession)
        {
            LogEvent("firstTimeStart", GetStandardParameters());
            userData.firstSession = false;
        }
    }

    public void StartLoading()
    {
        if (userData.firstLoading)
        {
            LogEvent("firstTimeLoading", GetStandardParameters());
            userData.firstLoading = false;
        }
    }

    public void StartMainScreen()
    {
        if (userData.firstStartScreen)
        {
            LogEvent("firstTimeStartScreen", GetStandardParameters());
            userData.firstStartScreen = false;
        }
    }

    public void PressPlayButton()
    {
        if (userData.firstPlayButton)
        {
            LogEvent("firstTimePlayButton", GetStandardParameters());
            userData.firstPlayButton = false;
        }
    }

    public void StartBoardLoading()
    {
        if (userData.firstBoardLoading)
        {
            LogEvent("firstTimeBoardLoading", GetStandardParameters());
            userData.firstBoardLoading = false;
        }
    }

    public void StartBoard()
    {
        if (userData.firstEnterBoard)
        {
            LogEvent("firstTimeEnterBoard", GetStandardParameters());
            userData.firstEnterBoard = false;
        }

        // Counted on every board entry, not only the first one.
        userData.userMatchesPlayed++;
        LogUserData("userMatchPlayed", userData.userMatchesPlayed);
    }

    /// <summary>
    /// Always logs onLosing with the pet details. On the first loss it also logs firstTimeLosing,
    /// which carries only the stage and rank-up fields.
    /// </summary>
    public void GameOver(int boardStage, bool rankUp, string petId, int petActivation)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("boardStage", boardStage));
        param.Add(new AnalyticsParameter("rankedUp", rankUp));
        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("petActivation", petActivation));

        LogEvent("onLosing", param);

        if (userData.firstLosing)
        {
            // A new list is built because the earlier one, already holding the pet fields, has
            // been passed to LogEvent.
            param = GetStandardParameters();
            param.Add(new AnalyticsParameter("boardStage", boardStage));
            param.Add(new AnalyticsParameter("rankedUp", rankUp));

            LogEvent("firstTimeLosing", param);

            userData.firstLosing = false;
        }
    }

    public void NoMovesShown()
    {
        LogEvent("almostGameOverShow", GetStandardParameters());
    }

    public void NoMovesUsePetButtonPressed(string petId, int petCharges)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("petCharges", petCharges));

        LogEvent("almostGameOverUsePetButtonPressed", param);
    }

    #endregion

    #region Coin Shop

    /// <summary>
    /// Each coin-shop method logs the cost it is given next to PlayerDataManager.Coins read at call
    /// time. For example, a cost of 50 with 30 coins is logged as coinsCost 50 and coinsHave 30.
    /// </summary>
    public void NoMovesChargePetShown(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("chargePetFromGameOverShown", param);
    }

    public void NoMovesChargePetPressed(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("chargePetFromGameOverButtonPressed", param);
    }

    public void PetPurchasePressed(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("petPurchaseScreenButtonPressed", param);
    }

    /// <summary>
    /// coinsHave is read when this method is called. Whether it shows the balance before or after
    /// the purchase depends on when the caller invokes it relative to the coin change.
    /// </summary>
    public void PetPurchaseSuccess(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("petPurchaseScreenSuccess", param);
    }

    public void PetChargeShown(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("petChargeScreenShown", param);
    }

    public void PetChargePressed(string petId, int cost)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("petId", petId));
        param.Add(new AnalyticsParameter("coinsCost", cost));
        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent("petChargeScreenButtonPressed", param);
    }

    #endregion

    #region Video Ads

    /// <summary>
    /// The event name is the placement prefix plus a suffix; for example, MainMenuButton gives
    /// mainScreenVdoAdsShown.
    /// </summary>
    public void VideoAdShown(VideoAdsManager.VideoPlacement placement)
    {
        string eventName = videoStrings[placement] + "VdoAdsShown";
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent(eventName, param);
    }

    public void VideoAdClicked(VideoAdsManager.VideoPlacement placement)
    {
        string eventName = videoStrings[placement] + "VdoAdsWantWatch";
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent(eventName, param);
    }

    /// <summary>
    /// Only the success event updates the watched-ad counters.
    /// </summary>
    public void VideoAdSuccess(VideoAdsManager.VideoPlacement placement)
    {
        string eventName = videoStrings[placement] + "VdoAdsSuccess";
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));

        LogEvent(eventName, param);

        UpdateVideoAdSuccessUserData();
    }

    /// <summary>
    /// Takes a free-form location string instead of a placement, so it does not use videoStrings.
    /// </summary>
    public void NoVideoAdsAvailable(string location)
    {
        List<AnalyticsParameter> param = GetStandardParameters();

        param.Add(new AnalyticsParameter("coinsHave", PlayerDataManager.Coins));
        param.Add(new AnalyticsParameter("location", location));

        LogEvent("noVdoAdsAvailable", param);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// The value is passed as object, so each implementation decides how to convert it.
    /// </summary>
    void LogUserData(string propertyName, object value)
    {
        foreach (var impl in impls)
        { 
            impl.LogUserData(propertyName, value);
        }
    }

    /// <summary>
    /// The same parameter list instance is handed to each implementation in turn.
    /// </summary>
    void LogEvent(string eventName, List<AnalyticsParameter> parameters = null)
    {
        foreach (var impl in impls)
        {
            impl.LogEvent(eventName, parameters);
        }
    }

    /// <summary>
    /// The total is kept in userData and saved, but the session count is not. With 10 ads from
    /// earlier runs and 3 in this run, the two properties read 13 and 3.
    /// </summary>
    void UpdateVideoAdSuccessUserData()
    {
        userData.videoAdsWatchedTotal++;
        videoAdsWatchedSession++;

        LogUserData("VideoAdsWatchedTotal", userData.videoAdsWatchedTotal);
        LogUserData("VideoAdsWatchedSession", videoAdsWatchedSession);
    }

    /// <summary>
    /// amount is the coin change, and a negative value means coins were spent. Negating it adds the
    /// magnitude, so -40 raises coinsSpent by 40. The current balance is reported for gains and
    /// losses alike.
    /// </summary>
    void OnCoinChanged(int amount)
    {
        if (amount < 0)
        {
            userData.coinsSpent += -amount;
            LogUserData("userCoinsSpent", userData.coinsSpent);
        }

        LogUserData("userCoins", PlayerDataManager.Coins);
    }

    void OnRankUp(RankUpInfo info)
    {
        // The + 1 keeps the same offset as the first-launch userRank.
        LogUserData("userRank", info.newRank + 1);
    }

    /// <summary>
    /// Builds a new list on each call, so callers can append their own fields without affecting
    /// other events.
    /// </summary>
    List<AnalyticsParameter> GetStandardParameters()
    {
        List<AnalyticsParameter> param = new List<AnalyticsParameter>();

        param.Add(new AnalyticsParameter("timestamp", CurrentTimestamp));
        param.Add(new AnalyticsParameter("sessionId", sessionId));
        param.Add(new AnalyticsParameter("userId", userData.userId));

        return param;
    }
    #endregion

    #region Json data management

    /// <summary>
    /// Rewrites the whole file with pretty-printed JSON. File errors are not caught here.
    /// </summary>
    void SaveUserData()
    {
        if (isUserDataCleared)
            return;
        string data = JsonUtility.ToJson(userData, true);
        File.WriteAllText(FilePath, data);
    }

    /// <summary>
    /// On a network or HTTP error it only logs the failure. userCountry then stays empty, so the
    /// next launch tries again.
    /// </summary>
    IEnumerator RequestLocation()
    {
        using (UnityWebRequest www = UnityWebRequest.Get("http://geo-api.example:8080/api/get_geo"))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error while requesting user country : " + www.error);
            }
            else
            {
                var node = JSON.Parse(www.downloadHandler.text);

                // The country code is read from result.country_code in the response. It is stored
                // only in memory here and reaches disk on the next SaveUserData.
                userData.userCountry = node["result"]["country_code"].Value;

                LogUserData("userCountry", userData.userCountry);
            }
        }
    }

    /// <summary>
    /// UTC time with millisecond precision, used both for event timestamps and for
    /// firstLaunchTimestamp.
    /// </summary>
    string CurrentTimestamp
    {
        get
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }

    /// <summary>
    /// Saving on pause matters because a mobile app can be killed while paused without OnDestroy
    /// running.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            SaveUserData();
        }
    }

    void OnDestroy()
    {
        SaveUserData();
    }

    #endregion
}
