/*
 * Holds one shared manager for reward and full-screen video ads, kept in dictionaries keyed by ad
 * ID. When a reward video ends, it tells subscribers in two events: the reward result first, then
 * the close.
 */
using ByteDance.Union;
using System;
using System.Collections.Generic;
using ElreRel;
using UnityEngine;


namespace ElreRel
{
    public class BUAdManager
    {
        #region 单例对象
        /// <summary>
        /// Created on the first read of Instance and then reused on every later read.
        /// </summary>
        private static BUAdManager _instance = null;

        public static BUAdManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BUAdManager();
                }
                return _instance;
            }
        }
        #endregion
        /// <summary>
        /// 激励视频广告回调
        /// </summary>
        /// <param name="adId">广告ID</param>
        /// <param name="ad">广告对象</param>
        public event Action<string, RewardVideoAd> OnRewardAdClose;

        /// <summary>
        /// 激励视频奖励回调
        /// </summary>
        /// <param name="adId">广告ID</param>
        /// <param name="ad">广告对象</param>
        public event Action<string, RewardVideoAd, bool, int, string> OnRewardVerify;

        /// <summary>
        /// 激励视频广告
        /// </summary>
        private Dictionary<string, RewardVideoAd> _rewardVideo = new Dictionary<string, RewardVideoAd>();

        /// <summary>
        /// 全屏视频广告
        /// </summary>
        private Dictionary<string, FullScreenVideoAd> _fullscreenVideo = new Dictionary<string, FullScreenVideoAd>();

        /// <summary>
        /// 激励视频结束：先奖励回调，再关闭回调
        /// </summary>
        /// <param name="adId">广告ID</param>
        /// <param name="verify">是否看完</param>
        public void RewardVideoClosed(string adId, bool verify)
        {
            // Only adId and verify carry data here. The ad object and the remaining slots are
            // passed as null, 0 and null, so handlers must not rely on them.
            OnRewardVerify?.Invoke(adId, null, verify, 0, null);
            // Raised after the reward event, so subscribers know the outcome before they react to
            // the close.
            OnRewardAdClose?.Invoke(adId, null);
        }

    }
}
