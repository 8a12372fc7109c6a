/*
 * Static front for rewarded video ads. On first use it creates and initialises the Chartboost
 * provider and loads the placement-to-reward map from Resources/VideoReward/VideoRewardData, where
 * a later entry for the same placement overrides an earlier one. ShowVideoAd stores the caller's
 * callback and routes the provider's result through VideoCallback, which grants the placement's
 * reward before reporting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VideoAds {
    public static class VideoAdsManager {
        #region PlacementInfo
        public enum VideoPlacement {
            MainMenuButton,
            ChargeBoosterPopup,
            NoMovesChargeBoosterPopup,
            UnlockPetPopup,
            FreeCoins
        }
        #endregion

        #region Properties
        private static BaseAdProvider provider;
        private static Dictionary<VideoPlacement, VideoReward> videoRewards;
        /// <summary>
        /// Only the latest ShowVideoAd callback is kept.
        /// </summary>
        private static Action<bool> rewardCallback;
        #endregion
        static VideoAdsManager() {
            provider = new ChartboostProvider();
            provider.Init();

            videoRewards = new Dictionary<VideoPlacement, VideoReward>();
            var rewardConfigs = Resources.Load<VideoRewardData>("VideoReward/VideoRewardData").videoRewardConfigs;
            foreach (var reward in rewardConfigs) {
                videoRewards[reward.placement] = reward.reward;
            }
            // Frees assets no longer referenced after the load; the reward objects stay alive
            // through the dictionary.
            Resources.UnloadUnusedAssets();
        }
        
        public static void CacheVideoAd (VideoPlacement placement) {
            provider.CacheVideo(placement);
        }

        public static bool HasVideoAd (VideoPlacement placement) {
            return provider.HasVideo(placement);
        }

        public static void ShowVideoAd (VideoPlacement placement, Action<bool> rewardCallback) {
            VideoAdsManager.rewardCallback = rewardCallback;
            provider.ShowRewardedVideo(placement, isSuccess => VideoCallback(placement, isSuccess));
        }

        public static VideoReward GetRewardData(VideoPlacement placement) {
            if (!videoRewards.ContainsKey(placement)) {
                Debug.LogError("Couldn't find any video rewards for placement " + placement);
                return null;
            }
            return videoRewards[placement];
        }

        static void VideoCallback(VideoPlacement placement, bool isSuccess) {
            // A success with no configured reward is reported as failure, so the caller never
            // thinks a reward was given; e.g. a watched FreeCoins video without a config entry
            // logs an error and calls back false.
            if (isSuccess) {
                var reward = GetRewardData(placement);
                if (reward == null) {
                    if (rewardCallback != null)
                        rewardCallback(false);
                    return;
                }
                reward.GiveReward();
            }

            if (rewardCallback != null)
                rewardCallback(isSuccess);
        }
    }
}
