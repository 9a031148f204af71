/*
 * Offers the player gold earned while offline. Init stores the base amount, applies the default
 * multiplied mode and wires up the buttons. The toggle switches between a plain claim and a
 * multiplied claim: the multiplied claim plays a rewarded video through the SDK manager and pays
 * in its callback, while the plain claim pays straight away. A second reward path listens to
 * BUAdManager's verify event for this dialog's video code. Every payout goes through _getAward,
 * which adds the gold, shows a tip and closes the dialog. The first time the dialog closes, the
 * sign-in dialog is opened next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ElreRel;
using ByteDance.Union;
using System.Threading.Tasks;

public class OfflineDialogController : MonoBehaviour
{
    //视屏广告ID
    private string _videoCode = "YOUR_OFFLINE_REWARD_VIDEO_CODE";

    public Button CloseButton;
    public Button GetButton;
    
    public Toggle MuiltToggle;
    public Button VideoGetButton;
    public Text GetButtonText;

    public Text GoldText;
    public Text SkinRateText;
    /// <summary>
    /// The amount actually paid: either the base amount or the base amount times the video reward
    /// rate.
    /// </summary>
    private double _goldCount;
    /// <summary>
    /// The amount passed to Init, kept so the toggle can recompute _goldCount in either direction.
    /// </summary>
    private double _baseGoldCount;
    /// <summary>
    /// Mirrors the toggle. When true, a claim goes through the rewarded video.
    /// </summary>
    private bool _isMuilt = true;

    //操作
    //防止多次点击事件
    private bool _canClick = true;
    //视屏
    private Task<RewardVideoAd> _loadTask;

    #region 生命周期函数封装

    /// <summary>
    /// The ad events are subscribed only while the dialog is enabled and unsubscribed in OnDisable,
    /// so a destroyed dialog no longer receives ad callbacks.
    /// </summary>
    private void OnEnable()
    {
        BUAdManager.Instance.OnRewardVerify+=_getOfflineReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getOfflineReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    #endregion

    /// <summary>
    /// Sets up the dialog and must be called once after it is instantiated. Button listeners are
    /// added here rather than in Start.
    /// </summary>
    public void Init(double goldCount)
    {

        var eventPara = new Dictionary<string, string>()
        {
            {"state","open"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("offline_reward", eventPara);

        AudioManager.Instance.PlayEffect(AudioName.reward);

        _baseGoldCount = goldCount;
        // Starts in multiplied mode, so the video button and the multiplied amount show first.
        // This call also logs a "cancel" event.
        OnToggleClick(true);

        CloseButton.onClick.AddListener(() =>
        {

            var eventPara = new Dictionary<string, string>()
            {
                {"state","close"}
            };
            AnalysisManager.Instance.TriggerCustomEvent("offline_reward", eventPara);

            _closeDialog();
        });

        GetButton.onClick.AddListener(_getOffineClick);
        VideoGetButton.onClick.AddListener(_getOffineClick);
        MuiltToggle.onValueChanged.AddListener((bool isOn) =>
        {
            OnToggleClick(isOn);
        });

        // Shows the two bonuses added together as a percentage. For example, a SkinRate of 1.2 and
        // a gainGate of 1.1 give (0.2 + 0.1) × 100, shown as "(+30%挂机收益)".
        int rate = Mathf.RoundToInt((EarningsManager.Instance.SkinRate - 1 + (PrivilegeManager.Instance.gainGate - 1)) * 100);
        SkinRateText.text = "(+" + rate + "%挂机收益)";

    }

    /// <summary>
    /// Runs on every toggle change, as well as once from Init, and logs "cancel" each time. It
    /// shows whichever button matches the mode.
    /// </summary>
    private void OnToggleClick(bool isOn)
    {
        var eventPara = new Dictionary<string, string>()
        {
            {"state","cancel"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("offline_reward", eventPara);

        _isMuilt = isOn;
        VideoGetButton.gameObject.SetActive(isOn);
        GetButton.gameObject.SetActive(!isOn);

        if (isOn)
        {
            int rate = GameConst.Instance.GetVideoRewardRate;
            // For example, a base of 1000 gold with a rate of 3 pays 3000 and labels the button
            // "3倍领取".
            _goldCount = _baseGoldCount * rate;
            GetButtonText.text = rate + "倍领取";
        }
        else
        {
            _goldCount = _baseGoldCount;
            GetButtonText.text = "领取";
        }
        GoldText.text = "+" + EarningsManager.Instance.NumberFormat(_goldCount);
    }

    /// <summary>
    /// Shared handler for both claim buttons. _canClick blocks repeated taps while a video is
    /// pending.
    /// </summary>
    private void _getOffineClick()
    {
        if(!_canClick)
        {
            return;
        }

        _canClick = false;

        if(_isMuilt)
        {
            var eventPara = new Dictionary<string, string>()
            {
                {"state","click"}
            };
            AnalysisManager.Instance.TriggerCustomEvent("offline_reward", eventPara);
        }
        else
        {
            // Only the multiplied claim goes through the video call; the plain claim pays at once.
            _getAward();
            return;
        }

        // The callback counts a successful video, pays out and allows clicks again. Until it runs,
        // further taps are ignored.
        GameConst.Instance.sdkManager.showRewardVideo("offline",()=>
        {
            StorageManager.Instance.storage.offlineVideoSuccesCount += 1;
            _getAward();
            _canClick = true;
        });
    }

    /// <summary>
    /// Handles the BUAdManager verify event. Events with other video codes are ignored apart from
    /// resetting _canClick.
    /// </summary>
    private void _getOfflineReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
    {
        if(code.Equals(_videoCode))
        {
            // Only a verified view pays. Otherwise a tip says that no reward is given.
            if(verify)
            {
                //播放成功
                StorageManager.Instance.storage.offlineVideoSuccesCount += 1;

                var eventPara = new Dictionary<string, string>()
                {
                   {"state","video_" + StorageManager.Instance.storage.offlineVideoSuccesCount}
                };
                // Logs "video_" followed by the running count of successful offline videos, for
                // example video_3 for the third.
                AnalysisManager.Instance.TriggerCustomEvent("offline_reward", eventPara);


                _getAward();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }

        _canClick = true;
    }

    private void _getAward()
    {
        AudioManager.Instance.PlayEffect(AudioName.get_reward);

        // Adds _goldCount to the stored gold and then calls AddGold, so the main screen can
        // refresh its display.
        StorageManager.Instance.storage.gold += _goldCount;
        Game2dController.Instance.AddGold();

        GloablCanvasManager.Instance.RewardTips(_goldCount, EarnDialogController.EarnType.GOLD, null, true) ;
        Debug.Log("获得离线收益：" + EarningsManager.Instance.NumberFormat(_goldCount) + " 金币");
        _closeDialog();
    }

    /// <summary>
    /// Every exit from the dialog, whether close or a payout, passes through here.
    /// </summary>
    private void _closeDialog()
    {
        Destroy(gameObject);

        // Only the first close after firstShowOfflineDialog is set opens the sign-in dialog; the
        // flag is then cleared so later closes do not.
        if(TutorialStepManager.Instance.firstShowOfflineDialog)
        {
            TutorialStepManager.Instance.firstShowOfflineDialog = false;
            if(Game2dController.Instance)
            {
                Game2dController.Instance.ShowSignDialog();
            }
        }
       
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        code.Equals(_videoCode);
    }
}
