/*
 * Rank-up reward asset that adds its configured coin amount to the player's coins when given.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Rank/RankUpReward/CoinsReward", fileName = "CoinsReward.asset")]
public class CoinsReward : RankUpReward
{
    public int coinsAmount;

    public override void GiveReward()
    {
        PlayerDataManager.AddCoins(coinsAmount);
    }
}
