/*
 * Offers a rewarded video for an ad placement. Init wires the buttons. If no ad is ready, it hides
 * the watch button and shows a not-enough-coins message. Otherwise it logs the impression, sets a
 * title for the FreeCoins or coin-shortage case and describes a coin reward. Callers receive the
 * watch result through rewardedCallback, or false on close.
 */
using UnityEngine;
using UnityEngine.UI;
using VideoAds;

public class VideoAdsPopup : MonoBehaviour
{
    public Text title;
    public Text descriptionText;
    public Button closeButton;
    public Button watchButton;

    private System.Action<bool> rewardedCallback;
    private VideoAdsManager.VideoPlacement placement;
    private static VideoAdsPopup prefab;

    public void Init(VideoAdsManager.VideoPlacement placement, System.Action<bool> rewardedCallback = null)
    {
        closeButton.onClick.AddListener(PressedCloseButton);
        watchButton.onClick.AddListener(PlayVideo);
        this.placement = placement;
        this.rewardedCallback = rewardedCallback;

        if (!VideoAdsManager.HasVideoAd(placement))
        {
            descriptionText.text = "You don't have enough coins for this!";
            watchButton.gameObject.SetActive(false);
        }
        else
        {
            AnalyticsManager.Instance.VideoAdShown(placement);
            if(placement == VideoAdsManager.VideoPlacement.FreeCoins)
                title.text = "Get more coins!";
            else
                title.text = "Not enough coins!";
        
            VideoReward data = VideoAdsManager.GetRewardData(placement);
            // Only coin rewards replace the description. Other reward types keep the prefab text.
            if (data is CoinsVideoReward)
            {
                CoinsVideoReward rewardData = (CoinsVideoReward)data;
                descriptionText.text = "Get " + rewardData.coinsAmount + " more coins by watching a Video!";
            }
        }
    }
    private void PlayVideo()
    {
        AnalyticsManager.Instance.VideoAdClicked(placement);
        VideoAdsManager.ShowVideoAd(placement, VideoWatchedCallback);
    }

    private void VideoWatchedCallback(bool isSuccess)
    {
        // A successful view destroys the popup before the callback runs. A failed view keeps the
        // popup open and still reports false.
        if (isSuccess)
        {
            AnalyticsManager.Instance.VideoAdSuccess(placement);
            ClosePopup();
        }
        if (rewardedCallback != null)
            rewardedCallback(isSuccess);
    }

    private void PressedCloseButton()
    {
        // Closing always reports false, even if an earlier video failed.
        if (rewardedCallback != null)
            rewardedCallback(false);
        ClosePopup();
    }

    private void ClosePopup()
    {
        Destroy(this.gameObject);
    }

    public static VideoAdsPopup GetInstance()
    {
        // The prefab is loaded from Resources once. Each call instantiates a new copy, which the
        // caller must parent.
        if(prefab == null)
        {
            prefab = Resources.Load<VideoAdsPopup>("Popups/VideoAdsPopup");
            Resources.UnloadUnusedAssets();
        }
        return Instantiate(prefab);
    }
}
