// Stand-in for the native SDK's ad module (com.garvemex.gsdk.ad.AdModule) and recommend list:
// there is no ad network here, so every ad loads, shows, is watched to the end and closes at once,
// through the listener the game hands over, and what was shown is printed.
using UnityEngine;

namespace NativeSdk
{
    /// <summary>The ad handed to the listeners' callbacks.</summary>
    public class Ad
    {
        public readonly string loc;
        public Ad(string loc) { this.loc = loc; }
    }

    /// <summary>A banner or native ad view made by createBanner / createNative.</summary>
    public class AdView
    {
        readonly Ad _ad;
        readonly AndroidJavaProxy _listener;
        public AdView(string loc, AndroidJavaProxy listener) { _ad = new Ad(loc); _listener = listener; }

        public void init(int viewStyle, bool isClickJump, bool isCloseButtonInLeft, bool isCloseButtonClickToWatchAd,
            bool isShowWatchAdButton, int delay, bool isShowCover, bool isFullScreenClick) { }

        public void loadAd(float width, float height)
        {
            Native.Report("ad_load", $"{_ad.loc} {width}x{height}");
            _listener.Invoke("onAdLoaded", _ad);
        }

        public void showAd(float x, float y)
        {
            Native.Report("ad_show", $"{_ad.loc} at {x},{y}");
            _listener.Invoke("onAdShow", _ad);
        }

        public void hideAd()
        {
            Native.Report("ad_hide", _ad.loc);
            _listener.Invoke("onAdClose", _ad);
        }
    }

    [JavaClass("com.garvemex.gsdk.ad.AdModule")]
    public class AdModule
    {
        static AdModule _instance;

        public static void init(AdInitParam param, LWPlayerActivity activity)
        {
            _instance = new AdModule();
            Native.Report("ad_init", param.channel);
        }

        public static AdModule getInstance() => _instance;

        public void prepareAllVideoAd() => Native.Report("ad_prepare", "all video ads");

        public void showRewardVideo(string loc, AndroidJavaProxy listener)
        {
            var ad = new Ad(loc);
            Native.Report("ad_reward_video", loc);
            listener.Invoke("onAdLoaded", ad);
            listener.Invoke("onAdShow", ad);
            listener.Invoke("onAdVerify", ad, true);
            listener.Invoke("onAdComplete", ad);
            listener.Invoke("onAdClose", ad);
        }

        public void showFullScreenVideo(string loc, AndroidJavaProxy listener)
        {
            var ad = new Ad(loc);
            Native.Report("ad_full_screen_video", loc);
            listener.Invoke("onAdLoaded", ad);
            listener.Invoke("onAdShow", ad);
            listener.Invoke("onAdComplete", ad);
            listener.Invoke("onAdClose", ad);
        }

        public void showInteraction(string loc, AndroidJavaProxy listener)
        {
            var ad = new Ad(loc);
            Native.Report("ad_interaction", loc);
            listener.Invoke("onAdLoaded", ad);
            listener.Invoke("onAdShow", ad);
            listener.Invoke("onAdClose", ad);
        }

        public AdView createBanner(string loc, AndroidJavaProxy listener) => new AdView(loc, listener);

        public AdView createNative(string loc, AndroidJavaProxy listener) => new AdView(loc, listener);

        public void autoRunFeed(string loc, int interval, AndroidJavaProxy listener)
        {
            Native.Report("ad_feed", $"{loc} every {interval}");
            listener.Invoke("onSuccess", 0, "");
        }
    }

    [JavaClass("com.garvemex.gsdk.recommend.RecommendManager")]
    public class RecommendManager
    {
        static readonly RecommendManager _instance = new RecommendManager();
        public static RecommendManager getInstance() => _instance;
        public void initView(string position) => Native.Report("recommend_list", position);
    }
}
