/*
 * Rank table asset: for each rank, the experience needed to reach the next rank and the reward for
 * reaching it, plus a divisor for turning score into experience.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Rank/RankData", fileName = "RankData.asset")]
public class RankData : ScriptableObject
{
    [System.Serializable]
    public class RankConfigs
    {
        public int expToNextRank;
        public RankUpReward reward;
    }
    public float scoreToExpDivider;
    public List<RankConfigs> rankConfigs;
}
