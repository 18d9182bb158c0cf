// Stand-in for the Chartboost ad SDK, which can't be had here: ads load and play at once, and its
// answers come on the next frame, as the real SDK's callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation LevelComplete = new CBLocation("Level Complete");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");
        public static readonly CBLocation IAPStore = new CBLocation("IAP Store");

        private readonly string m_name;

        private CBLocation(string name) { m_name = name; }

        public override string ToString() { return m_name; }
    }

    public enum CBImpressionError { NoAdFound }

    public enum CBClickError { NoConnection }

#pragma warning disable 67 // the more apps, click and in-play events are never raised here
    public static class Chartboost
    {
        /// <summary>
        /// What a completed rewarded video pays, as set on the ad network's dashboard.
        /// </summary>
        public static int rewardedVideoReward = 5;

        private static bool s_autoCache;
        private static HashSet<CBLocation> s_interstitials = new HashSet<CBLocation>();
        private static HashSet<CBLocation> s_videos = new HashSet<CBLocation>();

        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didClickMoreApps;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> didCacheInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
        public static event Action<CBLocation> willDisplayVideo;

        /// <summary>
        /// With it on, a location that was shown or failed to show is cached again.
        /// </summary>
        public static void setAutoCacheAds(bool autoCacheAds) { s_autoCache = autoCacheAds; }

        // Views close as soon as they have played.
        public static bool isAnyViewVisible() { return false; }

        public static bool hasInterstitial(CBLocation location) { return s_interstitials.Contains(location); }

        public static void cacheInterstitial(CBLocation location)
        {
            s_interstitials.Add(location);
            Engine.Answer(() => { if (didCacheInterstitial != null) { didCacheInterstitial(location); } });
        }

        public static void showInterstitial(CBLocation location)
        {
            bool cached = s_interstitials.Remove(location);
            // The real SDK sends the dismiss event only when the player closes the ad; here
            // display and dismissal arrive together.
            Engine.Answer(() => {
                if (!cached) { if (didFailToLoadInterstitial != null) { didFailToLoadInterstitial(location, CBImpressionError.NoAdFound); } return; }
                if (didDisplayInterstitial != null) { didDisplayInterstitial(location); }
                if (didDismissInterstitial != null) { didDismissInterstitial(location); }
            });
            if (s_autoCache) { cacheInterstitial(location); }
        }

        public static void showRewardedVideo(CBLocation location)
        {
            bool cached = s_videos.Remove(location);
            // Display, completion with the fixed reward and dismissal all come in one frame, with
            // nothing watched in between; the real SDK reports completion and dismissal only after
            // the video has played and been closed.
            Engine.Answer(() => {
                if (!cached) { if (didFailToLoadRewardedVideo != null) { didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound); } return; }
                if (didDisplayRewardedVideo != null) { didDisplayRewardedVideo(location); }
                if (didCompleteRewardedVideo != null) { didCompleteRewardedVideo(location, rewardedVideoReward); }
                if (didDismissRewardedVideo != null) { didDismissRewardedVideo(location); }
            });
            if (s_autoCache)
            {
                s_videos.Add(location);
                Engine.Answer(() => { if (didCacheRewardedVideo != null) { didCacheRewardedVideo(location); } });
            }
        }
    }
#pragma warning restore 67
}
