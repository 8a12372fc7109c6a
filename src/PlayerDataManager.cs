/*
 * Keeps player progress (high score, coins, exp, boosters) in a static store saved as
 * pretty-printed JSON under the persistent data path. The static constructor loads the file if
 * present, rebuilds the booster dictionary, and creates a RankManager from total exp whose rank-up
 * event is re-raised as OnRankUp. Each change rewrites the whole file. JsonUtility cannot
 * serialize dictionaries, so boosters are saved through a list that PrepareBoosterData refills
 * from the dictionary after each change.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

#region Data Structure

[Serializable]
public struct PlayerData {
    public int highestScore;
    public int coins;
    public int exp;
    public BoosterType currentBooster;
    /// <summary>
    /// Not serialized; Init rebuilds it from unlockedBoosters.
    /// </summary>
    public Dictionary<BoosterType, int> boosterDict;
    [SerializeField] List<BoosterInventory> unlockedBoosters;

    [Serializable]
    private struct BoosterInventory {
        public BoosterType type;
        public int amount;

        public BoosterInventory(BoosterType type, int amount) {
            this.type = type;
            this.amount = amount;
        }
    }

    /// <summary>
    /// A missing list becomes empty; if a type appears twice in the list, the last amount wins.
    /// </summary>
    public void Init () {
        if (unlockedBoosters == null)
            unlockedBoosters = new List<BoosterInventory>();

        boosterDict = new Dictionary<BoosterType, int>();
        foreach (var booster in unlockedBoosters) {
            boosterDict[booster.type] = booster.amount;
        }
    }

    // Fill in unlockedBooster list from booster dictionary
    public void PrepareBoosterData () {
        unlockedBoosters.Clear();
        foreach (var booster in boosterDict) {
            unlockedBoosters.Add(new BoosterInventory(booster.Key, booster.Value));
        }
    }
}

#endregion

public static class PlayerDataManager {
    #region Properties

    public static int HighScore {
        get { return data.highestScore; }
    }

    public static int Coins {
        get { return data.coins; }
    }

    public static int Rank {
        get { return rankManager.CurrentRank; }
    }

    public static int Exp {
        get { return rankManager.GetCurrentRankExp(data.exp); }
    }

    public static int TotalExp {
        get { return data.exp; }
    }

    public static int ExpToNextRank {
        get { return rankManager.ExpToNextRank; }
    }

    public static BoosterType CurrentBooster {
        get {
            // If the stored booster is locked, falls back to the first enumerated unlocked one via
            // the setter, which saves; with none unlocked the stored value is returned as is.
            if (!IsBoosterUnlocked(data.currentBooster)) {
                foreach (var booster in data.boosterDict) {
                    CurrentBooster = booster.Key;
                    break;
                }
            }
            return data.currentBooster;
        }
        set {
            data.currentBooster = value;
            SaveData ();
        }
    }
    #endregion

    #region Event

    public static event Action<int> OnCoinChanged;
    public static event Action<RankUpInfo> OnRankUp;

    #endregion

    private static string filePath {
        get { return Application.persistentDataPath + playerDataPath; }
    }
    private static string playerDataPath = "/PlayerData.json";
    private static PlayerData data;
    private static RankManager rankManager;

    // Load saved data and build rank manager
    static PlayerDataManager () {
        if (File.Exists(filePath)) {
            string dataAsJson = File.ReadAllText(filePath);
            data = JsonUtility.FromJson<PlayerData>(dataAsJson);
        }
        // Runs even without a file, so a new player starts with an empty booster dictionary.
        data.Init();

        rankManager = new RankManager(data.exp);
        rankManager.OnRankUp += RaiseRankUp;
    }

    #region Coins
    /// <summary>
    /// Negative amounts deduct with no lower bound; listeners receive the change, not the new
    /// total.
    /// </summary>
    public static void AddCoins (int amount) {
        data.coins += amount;

        if (OnCoinChanged != null)
            OnCoinChanged(amount);

        SaveData ();
    }

    public static void DeductCoins (int amount) {
        AddCoins (-amount);
    }
    #endregion
    #region Exp 
    /// <summary>
    /// Truncates score over the divider, e.g. 257 with divider 10 gives 25; CheckRankUp gets the
    /// total before adding, and its return replaces the gain that is added and returned.
    /// </summary>
    public static int AddExpFromScore (int amount) {
        // Convert score to exp
        int exp = (int)(amount/rankManager.ScoreToExpDivider);

        // Calculate rank up
        exp = rankManager.CheckRankUp(data.exp, exp);

        // Add exp
        data.exp += exp;
        SaveData ();

        // return amount of exp
        return exp;
    }
    #endregion

    public static void SetHighscore (int score) {
        // Ties are rejected too, so an equal score does not rewrite the file.
        if (score <= data.highestScore) {
            Debug.Log("Cannot save a highscore that is smaller than the current highscore of " + data.highestScore);
            return;
        }

        data.highestScore = score;
        SaveData ();
    }

    #region Booster Dictionary Control
    public static bool IsBoosterUnlocked (BoosterType type) {
        return data.boosterDict.ContainsKey(type);
    }

    public static void UnlockBooster (BoosterType type) {
        if (IsBoosterUnlocked(type))
            return;
            
        data.boosterDict[type] = 0;
        data.PrepareBoosterData();
        SaveData ();
    }

    public static int GetBoosterAmount (BoosterType type) {
        if (!IsBoosterUnlocked(type))
            return 0;
        return data.boosterDict[type]; 
    }

    /// <summary>
    /// Locked boosters are ignored; negative amounts are allowed and UseBooster spends through
    /// them.
    /// </summary>
    public static void AddBooster (BoosterType type, int amount) {
        if (!IsBoosterUnlocked(type))
            return;

        data.boosterDict[type] += amount;
        data.PrepareBoosterData();
        SaveData ();
    }

    /// <summary>
    /// Only spends when at least one is held, so this path never drives a count below zero.
    /// </summary>
    public static void UseBooster (BoosterType type) {
        if (GetBoosterAmount(type) > 0)
            AddBooster (type, -1);
        else
            Debug.LogError ("Cannot use a booster if the current amount is 0");
    }
    #endregion

    /// <summary>
    /// The old RankManager is dropped, so the rank-up handler is attached to the new one.
    /// </summary>
    public static void ClearData() {
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
        data = new PlayerData();
        data.Init();
        rankManager = new RankManager(data.exp);
        rankManager.OnRankUp += RaiseRankUp;
        SaveData ();
    }

    private static void SaveData () {
        // The local string hides the static data field, hence the qualified name.
        string data = JsonUtility.ToJson(PlayerDataManager.data, true);
        File.WriteAllText(filePath, data);
    }

    private static void RaiseRankUp (RankUpInfo info) {
        if (OnRankUp != null)
            OnRankUp (info);
    }
}
