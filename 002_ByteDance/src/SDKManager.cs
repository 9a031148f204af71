using System;
using ElreRel;
using GARRIVAN;
using UnityEngine;

/// <summary>
/// The game's ads, over the static GARRIVAN.UnityWrapper. The wrapper's callbacks come from the
/// native side's thread, so every game callback is queued to the main thread through Loom. The
/// interval rules read the ad control values from the base configuration (GameConst).
/// </summary>
public class SDKManager
{
    // Time.realtimeSinceStartup of the last banner load, interstitial and close-button
    // interstitial; negative infinity for never, so the first one always passes its rule.
    private float _bannerLoadTime = float.NegativeInfinity;
    private float _interactionTime = float.NegativeInfinity;
    private float _closeBtnInteractionTime = float.NegativeInfinity;

    // The one banner of the session: its key arrives through createBanner's callback.
    private string _bannerKey;
    private bool _bannerRequested;
    private bool _bannerShown;

    /// <summary>
    /// True until the main board has started once, so returning home can tell a first start.
    /// </summary>
    public bool firstStart { get; set; } = true;

    /// <summary>
    /// A watched video runs onReward, then raises BUAdManager's reward events with loc as the code.
    /// A failed video raises them unverified, so the dialogs release their buttons.
    /// </summary>
    public void showRewardVideo(string loc, Action onReward)
    {
        UnityWrapper.showRewardVideo(loc, (code, msg, data, strData) =>
        {
            _onMainThread(() =>
            {
                onReward?.Invoke();
                BUAdManager.Instance.RewardVideoClosed(loc, true);
            });
        }, (code, msg) =>
        {
            _onMainThread(() =>
            {
                Debug.Log("激励视频失败 " + loc + " " + code + " " + msg);
                BUAdManager.Instance.RewardVideoClosed(loc, false);
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            });
        });
    }

    /// <summary>
    /// The callback runs once the video shows: that is when the full-screen listener reports
    /// success.
    /// </summary>
    public void showFullScreenVideoAd(string loc, Action callback)
    {
        UnityWrapper.showFullScreenVideo(loc, (code, msg, data, strData) =>
        {
            _onMainThread(() => callback?.Invoke());
        }, (code, msg) =>
        {
            Debug.Log("全屏视频失败 " + loc + " " + code + " " + msg);
        });
    }

    /// <summary>
    /// At most one interstitial every halfscreen_interval seconds; one asked for sooner is not
    /// shown. The callback runs when the interstitial closes.
    /// </summary>
    public void showInteraction(string loc, Action callback = null)
    {
        float now = Time.realtimeSinceStartup;
        if (now - _interactionTime < GameConst.Instance.halfscreen_interval)
        {
            return;
        }
        _interactionTime = now;
        UnityWrapper.showInteraction(loc, (code, msg, data, strData) =>
        {
            _onMainThread(() => callback?.Invoke());
        }, (code, msg) =>
        {
            Debug.Log("插屏失败 " + loc + " " + code + " " + msg);
        });
    }

    /// <summary>
    /// Shows the session's banner at the bottom of the screen, creating it on first use. A new
    /// banner ad is loaded only when banner_interval seconds have passed since the last load;
    /// sooner, the banner already loaded is shown again.
    /// </summary>
    public void showbanner(string loc)
    {
        _bannerShown = true;
        if (_bannerKey != null)
        {
            _showBanner();
            return;
        }
        if (_bannerRequested)
        {
            return;
        }
        _bannerRequested = true;
        UnityWrapper.createBanner(loc, key =>
        {
            _onMainThread(() =>
            {
                _bannerKey = key;
                _showBanner();
            });
        }, (code, msg) => { }, (code, msg) => { }, (code, msg) => { }, (code, msg) =>
        {
            Debug.Log("banner失败 " + loc + " " + code + " " + msg);
        });
    }

    private void _showBanner()
    {
        // hidebanner may have come before the banner's key.
        if (!_bannerShown)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        if (now - _bannerLoadTime >= GameConst.Instance.banner_interval)
        {
            _bannerLoadTime = now;
            UnityWrapper.loadBannerAd(_bannerKey, Screen.width, 0);
        }
        UnityWrapper.showBannerAd(_bannerKey, 0, Screen.height);
    }

    public void hidebanner()
    {
        _bannerShown = false;
        if (_bannerKey != null)
        {
            UnityWrapper.closeBannerAd(_bannerKey);
        }
    }

    /// <summary>
    /// Asks the native side to run the feed for loc, every game_time_interval seconds. tag names the
    /// caller in the log.
    /// </summary>
    public void showdrawfeed(string loc, string tag)
    {
        UnityWrapper.autoRunFeed(loc, (int)GameConst.Instance.game_time_interval, (code, msg, data, strData) =>
        {
            Debug.Log("信息流 " + loc + " " + tag + " " + msg);
        }, (code, msg) =>
        {
            Debug.Log("信息流失败 " + loc + " " + tag + " " + code + " " + msg);
        });
    }

    public void reportUserGuide(int guideId)
    {
        UnityWrapper.reportUserGuide(guideId, (code, msg, data, strData) => { }, (code, msg) =>
        {
            Debug.Log("引导上报失败 " + guideId + " " + code + " " + msg);
        });
    }

    /// <summary>
    /// True when homepage_button_interval seconds have passed since it last said true; the caller
    /// then shows the close-button interstitial, so a true answer starts the next interval.
    /// </summary>
    public bool checkIntervalTimeShowCloseBtnInteraction()
    {
        float now = Time.realtimeSinceStartup;
        if (now - _closeBtnInteractionTime < GameConst.Instance.homepage_button_interval)
        {
            return false;
        }
        _closeBtnInteractionTime = now;
        return true;
    }

    public void showRecommend(string position)
    {
        UnityWrapper.showRecommendList(position);
    }

    private static void _onMainThread(Action action)
    {
        Loom.QueueOnMainThreadWithDely(action, 0);
    }
}
