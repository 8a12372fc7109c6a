/*
 * Data types for video rewards: an asset listing placement-reward pairs, and an abstract reward
 * asset whose subclasses, such as the coin reward, implement GiveReward.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace VideoAds {
	[CreateAssetMenu(menuName = "VideoAd/VideoRewardData", fileName = "VideoRewardData.asset")]
	public class VideoRewardData : ScriptableObject {
		public System.Collections.Generic.List<VideoRewardConfig> videoRewardConfigs;
	}

	[System.Serializable]
	public class VideoRewardConfig {
	    public VideoAdsManager.VideoPlacement placement;
	    public VideoReward reward;
	}
	
	public abstract class VideoReward : ScriptableObject
	{
	    public abstract void GiveReward();
	}
}
