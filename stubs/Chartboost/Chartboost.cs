// Stand-in for the Chartboost ad SDK (ChartboostSDK.Chartboost, CBLocation, CBImpressionError):
// no ad service is reached. Caching makes a location's video ready; showing a ready video plays it
// at once (display, complete, close) and uses it up; showing one that isn't ready fails to load.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound = 6 }

	public sealed class CBLocation
	{
		private readonly string name;

		private CBLocation(string name) { this.name = name; }

		public static CBLocation locationFromName(string name) { return new CBLocation(name); }

		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		private static readonly HashSet<string> readyVideos = new HashSet<string>();

		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		public static bool isInitialized() { return true; }

		public static bool hasRewardedVideo(CBLocation location) { return readyVideos.Contains(location.ToString()); }

		public static void cacheRewardedVideo(CBLocation location)
		{
			readyVideos.Add(location.ToString());
			didCacheRewardedVideo?.Invoke(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!readyVideos.Remove(location.ToString()))
			{
				didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
				return;
			}
			didDisplayRewardedVideo?.Invoke(location);
			didCompleteRewardedVideo?.Invoke(location, 0);
			didCloseRewardedVideo?.Invoke(location);
		}
	}
}
