/*
 * Adapts the Chartboost SDK to BaseAdProvider, mapping each placement to a Chartboost location by
 * the enum member's name. Init must be called first to hook the SDK's rewarded-video events.
 * ShowRewardedVideo stores the callback; completion reports true, while load failure or dismissal
 * reports false, and the callback is cleared before it is invoked so each stored callback fires at
 * most once even if several events follow.
 */
using UnityEngine;
using ChartboostSDK;

namespace VideoAds {
    public class ChartboostProvider : BaseAdProvider {
        /// <summary>
        /// Only one callback is kept; each ShowRewardedVideo replaces the previous one, and it is
        /// cleared once it has fired.
        /// </summary>
        private System.Action<bool> rewardVideoCallback;

        public override void Init()
        {
            // Handlers are added each time Init runs, so calling it twice would invoke each
            // handler twice.
            Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
            // Only logs whether the SDK reports itself initialised; Init does not start the SDK.
            Debug.Log("Chartboost.IsInitialized : " + Chartboost.isInitialized());
        }

        public override bool HasVideo(VideoAdsManager.VideoPlacement placement) {
            // A miss starts caching so a later check may succeed; the method still reports false
            // this time.
            bool result = Chartboost.hasRewardedVideo(CBLocation.locationFromName(placement.ToString()));
            if (!result)
                Chartboost.cacheRewardedVideo(CBLocation.locationFromName(placement.ToString()));
            return result;
        }

        public override void CacheVideo (VideoAdsManager.VideoPlacement placement) {
            Chartboost.cacheRewardedVideo(CBLocation.locationFromName(placement.ToString()));
        }

        public override void ShowRewardedVideo(VideoAdsManager.VideoPlacement placement, System.Action<bool> callback) {
            rewardVideoCallback = callback;
            Chartboost.showRewardedVideo(CBLocation.locationFromName(placement.ToString()));
        }

        /// <summary>
        /// A load failure after ShowRewardedVideo reports false to the caller; without a pending
        /// callback it is only logged.
        /// </summary>
        void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
            Debug.LogError("ChartboostVideoAds.didFailToLoadRewardedVideo >> Couldn't load video for location " + location.ToString() + " Error Code : " + error.ToString());
            if (rewardVideoCallback != null) {
                // Clearing before invoking keeps a callback that starts another show from having
                // its new callback wiped afterwards.
                var callback = rewardVideoCallback;
                rewardVideoCallback = null;
                callback(false);
            }   
        }

        void didDisplayRewardedVideo(CBLocation location) {
            Debug.Log("ChartboostVideoAds.didDisplayRewardedVideo >> " + location);
        }

        void didCompleteRewardedVideo(CBLocation location, int amount) {
            Debug.Log("ChartboostVideoAds.didCompleteRewardedVideo >> " + location);
            if (rewardVideoCallback != null) {
                var callback = rewardVideoCallback;
                rewardVideoCallback = null;
                callback(true);
            }
        }

        void didCacheRewardedVideo(CBLocation location) {
            Debug.Log("ChartboostVideoAds.didCacheRewardedVideo >> " + location);
        }

        void didClickRewardedVideo(CBLocation location) {
            Debug.Log("ChartboostVideoAds.didClickRewardedVideo >> " + location);
        }

        void didCloseRewardedVideo(CBLocation location) {
            Debug.Log("ChartboostVideoAds.didCloseRewardedVideo >> " + location);
        }

        void didDismissRewardedVideo(CBLocation location) {
            Debug.Log("ChartboostVideoAds.didDismissRewardedVideo >> " + location);
            // If completion already fired, the callback is null here and nothing more is reported.
            if (rewardVideoCallback != null) {
                var callback = rewardVideoCallback;
                rewardVideoCallback = null;
                callback(false);
            }
        }
    }
}
