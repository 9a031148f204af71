/*
 * Runs the daily-diamond dialog. Start shows a banner, logs "open", picks today's amount from
 * DiamondAwardManager.awardArray by count, and draws five DiamondItemControllers. A Get click
 * plays a reward video; its completion callback, or a verified event for this dialog's code,
 * increments count, grants the diamonds, resets the gift-bag timer, logs "close", hides the banner
 * and destroys the dialog. Once count passes 4, the Over button replaces Get.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;

/// <summary>
/// 每日领取钻石弹窗
/// </summary>
public class GetDiamondDialogController : MonoBehaviour {
    public Button GetButton;
    public Button OverGetButton;
    public Button ClickButton;

    // 广告校验
    private string _videoCode = "923369743";
    /// <summary>
    /// Blocks repeat Get clicks until the ad callback or the verify event releases it.
    /// </summary>
    private bool _canClick = true;


    // 钻石数量
    private int _diamondCout = 0;

    /// <summary>
    /// _init calls Init on indexes 0–4, so five entries are needed.
    /// </summary>
    public List<DiamondItemController> diamondItemControllers;
    private Task<RewardVideoAd> _loadTask;

    private void OnEnable() {
        BUAdManager.Instance.OnRewardVerify += _getDiamondReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable() {
        BUAdManager.Instance.OnRewardVerify -= _getDiamondReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    /// <summary>
    /// UpdateAwardTime runs before _init, which reads count to pick the amount.
    /// </summary>
    void Start() {
        GameConst.Instance.sdkManager.showbanner("banner");
        DiamondAwardManager.Instance.UpdateAwardTime();
        var analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", analysis);
        _init();
        GetButton.onClick.AddListener(_getDiamondClick);
        ClickButton.onClick.AddListener(() => {
            var closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", closeAnalysis);
            Destroy(gameObject);
            // The banner shown in Start is hidden on every exit path.
            GameConst.Instance.sdkManager.hidebanner();
        });
    }

    private void _getDiamondClick() {
        if (!_canClick){
            return;
        }
        _canClick = false;
        var analysis = new Dictionary<string, string>();
        analysis.Add("state", "click");
        AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", analysis);
        // Increments count before granting, so the next opening offers the following award.
        GameConst.Instance.sdkManager.showRewardVideo("gold_not_enough", () => {
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            DiamondAwardManager.Instance.count++;
            Game2dController.Instance.AddDiamond(_diamondCout);
            GloablCanvasManager.Instance.RewardTips(_diamondCout, EarnDialogController.EarnType.DIAMOND);
            RedPointManager.Instance.ResetGiftBagTime();
            var closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", closeAnalysis);
            Destroy(gameObject);
            GameConst.Instance.sdkManager.hidebanner();
            _canClick = true;
        });
    }

    /// <summary>
    /// On the verified path, the analytics state uses the count after incrementing: count 0 becomes
    /// 1 and logs video_1.
    /// </summary>
    private void _getDiamondReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardNam) {
        if (code.Equals(_videoCode)) {
            if (verify) {
                AudioManager.Instance.PlayEffect(AudioName.get_reward);
                DiamondAwardManager.Instance.count++;
                var analysis = new Dictionary<string, string>();
                analysis.Add("state", "video_" + DiamondAwardManager.Instance.count);
                AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", analysis);
                Game2dController.Instance.AddDiamond(_diamondCout);
                GloablCanvasManager.Instance.RewardTips(_diamondCout, EarnDialogController.EarnType.DIAMOND);
                RedPointManager.Instance.ResetGiftBagTime();
                var closeAnalysis = new Dictionary<string, string>();
                closeAnalysis.Add("state", "close");
                AnalysisManager.Instance.TriggerCustomEvent("daily_diamond", closeAnalysis);
                AudioManager.Instance.PlayEffect(AudioName.click);
                Destroy(gameObject);
                GameConst.Instance.sdkManager.hidebanner();
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        // Released for every code, including other dialogs' rewards, so Get can be pressed again.
        _canClick = true;
    }

    // 初始化
    private void _init() {
        // Counts 0–4 index awardArray directly; from 5 on, the Over button, which only shows a
        // tip, replaces Get.
        if (DiamondAwardManager.Instance.count <= 4) {
            _diamondCout = DiamondAwardManager.Instance.awardArray[DiamondAwardManager.Instance.count];
        } else {
            OverGetButton.gameObject.SetActive(true);
            GetButton.gameObject.SetActive(false);
            OverGetButton.onClick.AddListener(() => {
                GloablCanvasManager.Instance.ShowTips("次数已用尽，请明天再来");
            });
        }
     
        for (int i = 0; i < 5; i++) {
            diamondItemControllers[i].Init(i);
        }
    }

    public void _onVideoClose(String code, RewardVideoAd rewardAD) {
        code.Equals(_videoCode);
    }

    // 退出时
    void OnDestroy() {
        // Schedules a half-screen interstitial on close when the delay is positive and the SDK
        // interval check allows it.
        if (GameConst.Instance.homepage_button_delayed > 0 &&
    GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction()) {
            Loom.QueueOnMainThreadWithDely(() => {
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button");
            }, GameConst.Instance.homepage_button_delayed);
        }
    }
}
