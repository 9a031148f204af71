/*
 * Runs the coin-shortage dialog, which offers gold for watching a reward video. Init prices the
 * gold from the unlock level and a tiered factor read from the GetCoinShortage config. A Get click
 * plays the video; its completion callback, or a verified event for this dialog's code, raises
 * noGoldVideoSuccesCount, adds the gold to storage, shows the reward tip, closes the dialog and,
 * if needed, shows the first-gold tip. Update closes the dialog on any mouse press once _isGet is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;
using Newtonsoft.Json.Linq;

/// <summary>
/// 双倍领取当前等级功能
/// </summary>
public class GetGoldDialogController : MonoBehaviour {
    public Sprite TitleSprite;
    public Image TitleImage;
    public Text GoldCountText;
    public Text TipsText;
    public Button CloseText;
    public Image IconImage;
    public Button GetButton;
    public GameObject TempText;
    /// <summary>
    /// Set only by _setSuccesStatus; while true, Update closes on any click.
    /// </summary>
    private bool _isGet = false;

    /// <summary>
    /// Computed once in Init; both reward paths add this same amount.
    /// </summary>
    private double _getGoldCount = 0;
    private Task<RewardVideoAd> _loadTask;


    void Start() {
        Init();

        var analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("coin_shortage", analysis);
        
        CloseText.onClick.AddListener(() => {
            var closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("coin_shortage", closeAnalysis);
            _closeDialog();
        });
        GetButton.onClick.AddListener(_getGoldClick);
    }

    private void OnEnable() {
        BUAdManager.Instance.OnRewardVerify += _getGoldReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable() {
        BUAdManager.Instance.OnRewardVerify -= _getGoldReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    public void Init() {
        // 计算解锁当前领取
        var unlockLevel = _getUnlockLevel();
        var coinShortageConfig = GameConst.Instance.GetCoinShortage;
        // Price of the unlock level at the current goldBuyCount, scaled below by a level-tiered
        // factor.
        double price = FastBuyManager.Instance.CalculateMoney(unlockLevel, StorageManager.Instance.storage.goldBuyCount);
        double factor = 0;
        // Up to level 8 the factor is param_a. Levels 9–26 use param_b minus (level−8)×param_c, so
        // level 10 gives param_b−2×param_c. Above 26 it is param_d×26/level, so level 52 gives
        // half of param_d.
        if (unlockLevel <= 8) {
            factor = (float)coinShortageConfig["param_a"];
        } else if (unlockLevel <= 26) {
            factor = (float)coinShortageConfig["param_b"] - (unlockLevel - 8) * (float)coinShortageConfig["param_c"];
        } else {
            factor = (float)coinShortageConfig["param_d"] * (26d / unlockLevel);
        }
        _getGoldCount = price * factor;
        GoldCountText.text = "+" + EarningsManager.Instance.NumberFormat(_getGoldCount);
    }

    /// <summary>
    /// Levels up to 5 give 1; higher levels give level−4, so level 10 gives 6.
    /// </summary>
    private int _getUnlockLevel() {
        int res = 0;

        if (StorageManager.Instance.storage.level <= 5) {
            res = 1;
        } else {
            res = StorageManager.Instance.storage.level - 4;
        }
        return res;
    }

    private void _getGoldClick() {
        if (!_canClick){
            return;
        }
        // Locked until the ad callback or _getGoldReward sets it back.
        _canClick = false;
        var analysis = new Dictionary<string, string>();
        analysis.Add("state", "click");
        AnalysisManager.Instance.TriggerCustomEvent("coin_shortage", analysis);
        GameConst.Instance.sdkManager.showRewardVideo("gold_not_enough", () => {
            StorageManager.Instance.storage.noGoldVideoSuccesCount++;
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            StorageManager.Instance.storage.gold += _getGoldCount;
            GloablCanvasManager.Instance.RewardTips(_getGoldCount, EarnDialogController.EarnType.GOLD);
            Game2dController.Instance.AddGold(0);
            _closeDialog();
            // The first-gold tip appears only while isFirstGetGold is false.
            if (!StorageManager.Instance.storage.isFirstGetGold) {
                Game2dController.Instance.ShowFirstGetGoldTips();
            }
            _canClick = true;
        });
    }

    // 广告验证通过后
    private string _videoCode = "923369198";
    /// <summary>
    /// Declared here but shared by _getGoldClick and _getGoldReward.
    /// </summary>
    private bool _canClick = true;
    /// <summary>
    /// On the verified path, analytics log the success count after incrementing, so a first success
    /// logs video_1.
    /// </summary>
    private void _getGoldReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardName) {
        if (code.Equals(_videoCode)) {
            if (verify) {
                StorageManager.Instance.storage.noGoldVideoSuccesCount++;
                var analysis = new Dictionary<string, string>();
                analysis.Add("state", "video_" + StorageManager.Instance.storage.noGoldVideoSuccesCount);
                AnalysisManager.Instance.TriggerCustomEvent("coin_shortage", analysis);
                AudioManager.Instance.PlayEffect(AudioName.get_reward);
                StorageManager.Instance.storage.gold += _getGoldCount;
                GloablCanvasManager.Instance.RewardTips(_getGoldCount, EarnDialogController.EarnType.GOLD);
                Game2dController.Instance.AddGold(0);
                _closeDialog();
                if (!StorageManager.Instance.storage.isFirstGetGold) {
                    Game2dController.Instance.ShowFirstGetGoldTips();
                }
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }

        }
        // Released for every code, so Get works again after any reward event.
        _canClick = true;
    }

    public void _onVideoClose(String code, RewardVideoAd rewardAD) {
        code.Equals(_videoCode);
    }

    private void _closeDialog() {
        Destroy(gameObject);
    }

    private void _setSuccesStatus() {
        _isGet = true;
        TitleImage.sprite = TitleSprite;
        CloseText.gameObject.SetActive(false);
        GetButton.gameObject.SetActive(false);
        TipsText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes on any left-click or touch once the success state is set.
    /// </summary>
    void Update() {
        if (_isGet && Input.GetMouseButtonDown(0)) {
            _closeDialog();
        }
    }

}
