/*
 * Ad network contract: initialise once, check or cache a placement's video, show it with a success
 * callback.
 */
namespace VideoAds {
    public abstract class BaseAdProvider {
        public abstract void Init();
        public abstract bool HasVideo(VideoAdsManager.VideoPlacement placement);
        public abstract void CacheVideo(VideoAdsManager.VideoPlacement placement);
        public abstract void ShowRewardedVideo(VideoAdsManager.VideoPlacement placement, System.Action<bool> callback);
    }
}
