/*
 * Runs the result screen shown after a training round. Start records the round in tutorial, task,
 * storage and analytics counters, fills in the gold, diamond and ring texts, and wires the
 * buttons. The close button grants the reward once. The double button plays a reward video whose
 * callback grants it twice, and the ad manager's verify event, subscribed in OnEnable and removed
 * in OnDisable, can also grant the doubled reward for a matching code. Every grant goes through
 * _getAward, which credits storage, shows tips, then calls _close to maybe show a full-screen ad,
 * advance the tutorial and load the main scene.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class TargetSettlementController : MonoBehaviour
{
    public Button CloseButton;
    public Text TrainningHitRingText;
    public Text GoldText;
    public Text DiamondText;
    public Button DoubleGetButton;
    public GameObject Finger;
    /// <summary>
    /// Gold earned in the round, read once in _init and multiplied by 1 or 2 in _getAward.
    /// </summary>
    private double _goldCount;
    private string _videoCode = "YOUR_REWARD_VIDEO_CODE_ID";
    private string _fullVideoCode = "YOUR_FULL_VIDEO_CODE_ID";
    private Task<RewardVideoAd> _loadTask;
    /// <summary>
    /// Blocks repeat taps on the double button while a video is pending; the video callback or the
    /// verify handler sets it back to true.
    /// </summary>
    private bool _canClick = true;

    void Start()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
        {
            GameConst.Instance.sdkManager.reportUserGuide(105);
        }

        var taskData = TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_pass.ToString());
        if (taskData != null)
        {
            GloablCanvasManager.Instance.ShowTips("“" + taskData.taskName + "”达成");
        }

        // Counts passed rounds since the last full-screen ad; _close compares it with the
        // configured interval and resets it to 0 when an ad slot is used.
        TutorialStepManager.Instance.PassTrainCount++;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("gametype", "training_over");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", dictionary);

        StorageManager.Instance.storage.TranCount++;
        Dictionary<string, string> property = new Dictionary<string, string>();
        // The state joins active day and training count, e.g. day 3 and the 7th round give
        // "user3_7".
        property.Add("state", "user" + StorageManager.Instance.storage.ActiveDay + "_" +
                              StorageManager.Instance.storage.TranCount);
        AnalysisManager.Instance.TriggerCustomEvent("user_training_level", property);

        AudioManager.Instance.PlayEffect(AudioName.level_success);

        _init();
        _initButton();
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the singleton ad manager from
        // calling into this screen once it is disabled or destroyed by the scene load.
        BUAdManager.Instance.OnRewardVerify += _getDoubleReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getDoubleReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _initButton()
    {
        CloseButton.onClick.AddListener(delegate()
        {
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
            {
                GameConst.Instance.sdkManager.reportUserGuide(106);
            }

            var property = new Dictionary<string, string>();
            property.Add("state", "normal");
            AnalysisManager.Instance.TriggerCustomEvent("double_prize", property);
            _getAward(1);
        });
        DoubleGetButton.onClick.AddListener(_getDoubleClick);
        // When the flag is 1, the double button is hidden at first and appears only after
        // next_button_delayed; the feed ad is then scheduled original_ad_delay_time seconds later.
        if (GameConst.Instance.original_ad_show == 1)
        {
            DoubleGetButton.gameObject.SetActive(false);

            Loom.QueueOnMainThreadWithDely(() =>
            {
                // The screen may have closed before the delay ran out.
                if (this == null) return;
                DoubleGetButton.gameObject.SetActive(true);
                // Invoke finds the method by its string name, so renaming showfeed would stop this
                // call without a compile error.
                Invoke("showfeed", (float) GameConst.Instance.original_ad_delay_time);
            }, GameConst.Instance.next_button_delayed);
        }
    }

    private void showfeed()
    {
        GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", "UnlockDialogController");
    }

    private void _getDoubleClick()
    {
        if (!_canClick)
        {
            return;
        }

        _canClick = false;

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
        {
            GameConst.Instance.sdkManager.reportUserGuide(4005);
        }

        var property = new Dictionary<string, string>();
        property.Add("state", "click");
        AnalysisManager.Instance.TriggerCustomEvent("double_prize", property);
        // The callback counts a successful video, credits the doubled reward and re-enables the
        // button.
        GameConst.Instance.sdkManager.showRewardVideo("double", () =>
        {
            StorageManager.Instance.storage.trainModelVideoSuccesCount++;
            _getAward(2);
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _canClick = true;
        });
    }

    /// <summary>
    /// Only a matching placement code is acted on: a verified view grants the doubled reward, and
    /// an unverified one shows a tip. _canClick is restored for any code.
    /// </summary>
    void _getDoubleReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
    {
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                StorageManager.Instance.storage.trainModelVideoSuccesCount++;
                var property = new Dictionary<string, string>();
                // The state carries the running count of successful videos, e.g. "video_4" after
                // the fourth.
                property.Add("state", "video_" + StorageManager.Instance.storage.trainModelVideoSuccesCount);
                AnalysisManager.Instance.TriggerCustomEvent("double_prize", property);
                _getAward(2);
                AudioManager.Instance.PlayEffect(AudioName.get_reward);
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }

        _canClick = true;
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        if (code.Equals(_videoCode))
        {
        }
    }

    private void _init()
    {
        _goldCount = InfoManager.Instance.TrainningEarnning;
        GoldText.text = "+" + EarningsManager.Instance.NumberFormat(_goldCount);
        // Diamonds equal targets hit times the selected gun level, e.g. 3 targets with a level 4
        // gun show "+12".
        DiamondText.text = "+" + (InfoManager.Instance.hitDiamondTargetCount * InfoManager.Instance.currentSelectGunLevel);
        TrainningHitRingText.text = InfoManager.Instance.TrainningHitRingCount.ToString();
    }

    private void _showFullAd()
    {
        GameConst.Instance.sdkManager.showFullScreenVideoAd("", () =>{});
    }

    /// <summary>
    /// With 500 gold, 3 diamond targets and gun level 4, a muilt of 2 adds 1000 gold and 24
    /// diamonds. The diamond tip is chained in the gold tip's callback, so it follows the gold tip.
    /// </summary>
    private void _getAward(int muilt)
    {
        StorageManager.Instance.storage.gold += _goldCount * muilt;
        StorageManager.Instance.storage.diamond +=
            InfoManager.Instance.hitDiamondTargetCount * muilt * InfoManager.Instance.currentSelectGunLevel;

        GloablCanvasManager.Instance.RewardTips(_goldCount * muilt, EarnDialogController.EarnType.GOLD, () =>
        {
            GloablCanvasManager.Instance.RewardTips(
                InfoManager.Instance.hitDiamondTargetCount * InfoManager.Instance.currentSelectGunLevel * muilt,
                EarnDialogController.EarnType.DIAMOND);
        }, showEffect: false);

        _close();
    }

    private void _close()
    {
        // Time scale is global and survives scene loads, so it is set back to normal before
        // leaving.
        Time.timeScale = 1;
        // An ad slot is used only while fewer than max ads have been shown and more than interval
        // rounds have passed, e.g. with interval 2 the third round triggers it. The counters
        // advance even when the audit status keeps the ad itself from showing.
        if (StorageManager.Instance.storage.TrainFullAdCount <
            (int) GameConst.Instance.TrainFullAd["max"] &&
            TutorialStepManager.Instance.PassTrainCount > (int) GameConst.Instance.TrainFullAd["interval"])
        {
            StorageManager.Instance.storage.TrainFullAdCount++;
            TutorialStepManager.Instance.PassTrainCount = 0;
            if (ConfigManager.Instance.AuditStatus == 0)
            {
                _showFullAd();
            }
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
        {
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.waitAirDrop;
        }

        // Set only the first time; the persisted flag stops later returns from setting
        // showHelpDialog again.
        if (!StorageManager.Instance.storage.ShowHelpDialog)
        {
            StorageManager.Instance.storage.ShowHelpDialog = true;
            TutorialStepManager.Instance.showHelpDialog = true;
        }

        SceneManager.LoadScene("MainScene");
    }
}
