/*
 * Reward asset that adds its configured coin amount through PlayerDataManager, which saves and
 * raises OnCoinChanged.
 */
using UnityEngine;

namespace VideoAds {
    [CreateAssetMenu(menuName = "VideoAd/VideoReward/CoinsVideoReward", fileName = "CoinsVideoReward.asset")]
    public class CoinsVideoReward : VideoReward {
        public int coinsAmount;

        public override void GiveReward()
        {
            PlayerDataManager.AddCoins(coinsAmount);
        }
    }
}
