/*
 * Holds one install's analytics stats. Init draws a fresh random user id and sets every
 * first-event flag to true, but leaves the country and counters as they were.
 */
using System;

/// <summary>
/// Per-install analytics stats, saved to UserDataA.json. The first... flags mark events not sent
/// yet.
/// </summary>
[Serializable]
public struct UserAnalyticData
{
    public string userId;
    public bool firstSession;
    public bool firstLoading;
    public bool firstStartScreen;
    public bool firstPlayButton;
    public bool firstBoardLoading;
    public bool firstEnterBoard;
    public bool firstLosing;
    public string userCountry;
    public int sessionsPlayed;
    public int userMatchesPlayed;
    public int videoAdsWatchedTotal;
    public int coinsSpent;

    public void Init()
    {
        // Each call makes a new GUID, so running Init again on loaded data replaces the stored id.
        userId = Guid.NewGuid().ToString();
        firstSession = true;
        firstLoading = true;
        firstStartScreen = true;
        firstPlayButton = true;
        firstBoardLoading = true;
        firstEnterBoard = true;
        firstLosing = true;
    }
}
