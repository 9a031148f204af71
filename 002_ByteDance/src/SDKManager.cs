using System;
// SKELETON (issue 4): members from the callers; behaviour still to be written.
public class SDKManager
{
    public bool firstStart { get; set; }
    public void showRewardVideo(string loc, Action onReward) { }
    public void showFullScreenVideoAd(string loc, Action callback) { }
    public void showInteraction(string loc, Action callback = null) { }
    public void showbanner(string loc) { }
    public void hidebanner() { }
    public void showdrawfeed(string loc, string tag) { }
    public void reportUserGuide(int guideId) { }
    public bool checkIntervalTimeShowCloseBtnInteraction() => false;
    public void showRecommend(string position) { }
}
