/*
 * Tracks the player's rank from total experience, using RankData loaded from Resources. Experience
 * is cumulative, and the rank is the number of thresholds it has passed. CheckRankUp moves up at
 * most one rank per call, grants that rank's reward and raises OnRankUp.
 */
using System;
using UnityEngine;

public class RankManager
{
    private RankData rankData;

    private int currentRank;
    public int CurrentRank
    {
        get
        {
            return currentRank;
        }
    }

    public int ExpToNextRank
    {
        get
        {
            return rankData.rankConfigs[currentRank].expToNextRank;
        }
    }

    public float ScoreToExpDivider
    {
        get
        {
            return rankData.scoreToExpDivider;
        }
    }

    public event Action<RankUpInfo> OnRankUp;
    public RankManager(int currentExp)
    {
        rankData = Resources.Load<RankData>("Rank/RankData");
        currentRank = GetCurrentRank(currentExp);
        // The rank-0 reward is granted only on a first run with zero experience, and a PlayerPrefs
        // flag keeps it from being granted again.
        bool isFirstTime = PlayerPrefs.HasKey("RankManagerFirstTime") == false;
        if (currentExp == 0 && isFirstTime)
        {
            rankData.rankConfigs[0].reward.GiveReward();
            PlayerPrefs.SetInt("RankManagerFirstTime", 1);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Subtracts the thresholds of every rank below currentRank. With thresholds 100 and 200, an
    /// exp of 250 at rank 1 gives 150.
    /// </summary>
    public int GetCurrentRankExp(int exp)
    {
        for (int i = 0;i < currentRank;i++)
        {
            exp -= rankData.rankConfigs[i].expToNextRank;
        }
        return exp;
    }

    private int GetCurrentRank(int exp)
    {
        // Returns the first rank whose cumulative threshold exceeds exp. For 250 with thresholds
        // 100 and 200, the value stays at 150 after index 0, then drops to -50 at index 1, so the
        // result is 1. Experience past every threshold stays at the last rank.
        for(int i = 0;i < rankData.rankConfigs.Count;i++)
        {
            exp -= rankData.rankConfigs[i].expToNextRank;
            if (exp < 0)
                return i;
        }
        return rankData.rankConfigs.Count - 1;
    }

    //returns the amount added to current rank (if rank up then only returns until next rank
    public int CheckRankUp(int exp,int amountToAdd)
    {
        // Example: threshold 200, rank experience 150 and 80 added give 230, so the rank rises and
        // 50 is returned, the part that fills the bar. The remaining 30 is not applied by this
        // call.
        int currentExp = GetCurrentRankExp(exp);
        int finalExp = currentExp + amountToAdd;
        //if next exp is bigger or equal than rank up exp, rank up
        if (finalExp >= rankData.rankConfigs[currentRank].expToNextRank)
        {
            int amountOfExpToNextRank = rankData.rankConfigs[currentRank].expToNextRank;
            // At the last rank no rank or reward is granted, but the return value is still capped
            // at the threshold.
            if(currentRank+1 >= rankData.rankConfigs.Count)
            {
                Debug.Log("Maximum Rank Reached");
            }
            else
            {
                currentRank++;
                RankUpReward reward = rankData.rankConfigs[currentRank].reward;
                reward.GiveReward();
                if (OnRankUp != null)
                    OnRankUp(new RankUpInfo(currentRank, reward));
            }
            return amountOfExpToNextRank - currentExp;
        }
        else
        {
            return amountToAdd;
        }
    }
}
