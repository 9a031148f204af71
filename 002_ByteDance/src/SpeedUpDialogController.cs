/*
 * Runs the earnings speed-up dialog, which shows a banner while open. A first-time player gets a
 * free speed-up with no video. Later ones cost either a reward video or the configured diamond
 * price. Every path that grants a speed-up goes through _speedUp and then _closeDialog. The
 * EarningsManager SpeedUp event keeps the remaining-time text and slider live while the dialog is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;

public class SpeedUpDialogController : MonoBehaviour
{
    public Text GetButtonText;
    public Text DiamondText;
    public Text TimeTipsText;
    public Button CloseButton;
    public Button GetDiamondButton;
    public Button FreeGetButton;
    public Button FirstFreeGetButton;
    public Image IconImage;
    public GameObject VideoIcon;
    public Slider TimeSlider;
    public Text TimeText;
    public Text TempText;

    public GameObject SpeedAni;

    private string _videoCode = "SPEED_UP_SLOT_ID"; // 加速
    private bool _canClick = true;
    
    Task<RewardVideoAd> _loadTask;

    /// <summary>
    /// Subscriptions are paired with OnDisable so a destroyed dialog stops getting earnings ticks
    /// and SDK callbacks.
    /// </summary>
    void OnEnable() {
        EarningsManager.Instance.SpeedUp += _updateSpeedTimeText;

        BUAdManager.Instance.OnRewardVerify += _getFreeReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    void OnDisable() {
        EarningsManager.Instance.SpeedUp -= _updateSpeedTimeText;

        BUAdManager.Instance.OnRewardVerify -= _getFreeReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    // Start is called before the first frame update
    void Start()
    {
        GameConst.Instance.sdkManager.showbanner("banner");
        
        // Before the first speed-up, only the first-free button is shown. Both it and
        // FreeGetButton call _getFreeClick, which checks the same flag again.
        if (!StorageManager.Instance.storage.fristSpeedUp) {
            GetDiamondButton.gameObject.SetActive(false);
            FreeGetButton.gameObject.SetActive(false);
            FirstFreeGetButton.gameObject.SetActive(true);

            FirstFreeGetButton.onClick.AddListener(_getFreeClick);
        } 

        DiamondText.text = "-" + GameConst.Instance.GetSpeedCost;

        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("speed", analysis);

        CloseButton.onClick.AddListener(() => {
            Dictionary<string, string> closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("speed", closeAnalysis);

            _closeDialog();
        });

        GetDiamondButton.onClick.AddListener(_diamondGet);
        FreeGetButton.onClick.AddListener(_getFreeClick);

        if (!StorageManager.Instance.storage.fristSpeedUp) {
            // The first-time tip shows half the configured seconds: 120 is shown as 60.
            TimeTipsText.text = "获得" + (GameConst.Instance.GetSpeedNTime * 0.5f) + "秒加速时间";
        } else {
            TimeTipsText.text = "获得" + GameConst.Instance.GetSpeedNTime + "秒加速时间";
        }

        TempText.text = "可获得" + GameConst.Instance.GetSpeedNTime + "秒收益加速";
        GetButtonText.text = "加速" + GameConst.Instance.GetSpeedNTime + "秒";
    }

    private void _updateSpeedTimeText(string time) {
        TimeText.text = time;
        // The slider is remaining time over the maximum, so 300 of 600 gives 0.5.
        TimeSlider.value = ((float)EarningsManager.Instance.SpeedUpTime / (float)GameConst.Instance.GetSpeedMaxTime);
    }

    /// <summary>
    /// Hides the banner and, when a positive delay is set and the SDK interval check passes, queues
    /// the interaction ad after that delay.
    /// </summary>
    private void _closeDialog() {
        Destroy(this.gameObject);

        GameConst.Instance.sdkManager.hidebanner();

        if (GameConst.Instance.homepage_button_delayed > 0 && GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction()) {
            Loom.QueueOnMainThreadWithDely(()=>{
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button", null);
            }, GameConst.Instance.homepage_button_delayed);
        }     
    }

    void OnDestroy() {
        // Repeating the hide here covers the dialog being destroyed by a path other than
        // _closeDialog.
        GameConst.Instance.sdkManager.hidebanner();
    }

    private void _getFreeClick() {
        if (!_canClick)
            return;
        _canClick = false;

        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "click");
        AnalysisManager.Instance.TriggerCustomEvent("speed", analysis);

        // The first speed-up is granted with no video and the dialog closes at once. _canClick
        // stays false, but the dialog is destroyed anyway.
        if (!StorageManager.Instance.storage.fristSpeedUp) {
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _speedUp();
            _closeDialog();
            return;
        }

        GameConst.Instance.sdkManager.showRewardVideo("speed", () =>{
            // Counts the video speed-up in storage before granting it.
            StorageManager.Instance.storage.videoSpeedUpCount++;
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _speedUp();
            _closeDialog();
            _canClick = true;
        });
    }

    /// <summary>
    /// This is the SDK verify callback for the speed slot; an unverified one shows the failure tip.
    /// Both paths re-enable clicks.
    /// </summary>
    private void _getFreeReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName) {
        if (code.Equals(_videoCode)) {
            if (verify) {
                StorageManager.Instance.storage.videoSpeedUpCount++;
                Dictionary<string, string> analysis = new Dictionary<string, string>();
                // The logged state carries the running count, so the third video logs "video_3".
                analysis.Add("state", "video_" + StorageManager.Instance.storage.videoSpeedUpCount);
                AnalysisManager.Instance.TriggerCustomEvent("speed", analysis);

                AudioManager.Instance.PlayEffect(AudioName.get_reward);
                _speedUp();
                _closeDialog();

            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        _canClick = true;
    }

    ///////////////////////////临时视频回调
    public void _onVideoClose(string code, RewardVideoAd rewardAD) {
        if (code.Equals(_videoCode)) {
        } 
    }

    private void _speedUp() {
        EarningsManager.Instance.SetSpeedUp(0);
        Game2dController.Instance.UpdateAllEarnings();
        Game2dController.Instance.ShowSpeedTimeText(true);
        // The animation is placed under the parent because this dialog is destroyed right after
        // _speedUp.
        Instantiate(SpeedAni, transform.parent.transform);
    }

    private void _diamondGet() {
        // The price is checked against the stored balance: 50 diamonds against a cost of 80 shows
        // the shortage tip and grants nothing.
        if (StorageManager.Instance.storage.diamond - GameConst.Instance.GetSpeedCost < 0) {
            GloablCanvasManager.Instance.ShowTips("钻石不足！！");
        } else {
            StorageManager.Instance.storage.diamondSpeedUpCount++;
            Dictionary<string, string> analysis = new Dictionary<string, string>();
            analysis.Add("state", "diamond_" + StorageManager.Instance.storage.diamondSpeedUpCount);
            AnalysisManager.Instance.TriggerCustomEvent("speed", analysis);

            StorageManager.Instance.storage.diamond -= GameConst.Instance.GetSpeedCost;
            // The balance was already lowered directly in storage, so this call adds nothing to
            // it.
            Game2dController.Instance.AddDiamond(0);
            _speedUp();
        }
        // The dialog closes whether or not the purchase went through.
        _closeDialog();
    }
}
