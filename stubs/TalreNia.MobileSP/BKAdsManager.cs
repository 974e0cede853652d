// Stand-in for the maker's TalreNia.MobileSP mobile services package (ads): there is no ad network
// here, so a rewarded video "plays" at once and grants the reward of its placement
// (PlacementRewards), and videos are always available. The interstitial side lives in
// BKAdsInterstitialSample, which raises InterstitialClosed through this class.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalreNia.MobileSP
{
    public static class BKAdsManager
    {
        public enum RewardVideoPlacementNames
        {
            DefaultRewardedVideo
        }

        public class Reward
        {
            public RewardVideoPlacementNames placement;
            public int count;

            public Reward(RewardVideoPlacementNames placement, int count)
            {
                this.placement = placement;
                this.count = count;
            }
        }

        /// <summary>
        /// The reward each placement grants, as the ad network's dashboard would set it.
        /// </summary>
        public static readonly Dictionary<RewardVideoPlacementNames, int> PlacementRewards = new Dictionary<RewardVideoPlacementNames, int>
        {
            { RewardVideoPlacementNames.DefaultRewardedVideo, 10 }
        };

        public static event Action InterstitialClosed;

        public static bool IsAvailable()
        {
            return true;
        }

        public static void ShowRewardedVideo(RewardVideoPlacementNames placement, Action<Reward> onRewarded)
        {
            int count;
            PlacementRewards.TryGetValue(placement, out count);
            Debug.Log("Rewarded video " + placement + " watched, reward " + count);

            if (onRewarded != null)
                onRewarded(new Reward(placement, count));
        }

        public static void HideLoadingBanner()
        {
            Debug.Log("Banner hidden");
        }

        internal static void RaiseInterstitialClosed()
        {
            if (InterstitialClosed != null)
                InterstitialClosed();
        }
    }
}
