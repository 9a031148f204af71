/*
 * Runs the daily sign-in dialog. Start refreshes the award timer, paints every day slot and the
 * claim buttons from the stored day count and signed-in flag, wires the buttons, and logs an open
 * event. A plain claim pays the day's award. The doubled claim pays twice that after a reward
 * video. The success panel's again button pays the plain award once more after another video, then
 * closes the dialog. The day index is the stored day count clamped to 6, so each day after the
 * seventh reuses the last slot, and _canClick blocks repeat taps while a video is pending.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using ByteDance.Union;
using ElreRel;

public class SignInController : MonoBehaviour
{
    /// <summary>
    /// Awake replaces these inline values with the configured list. Indexes up to 6 and up to
    /// item.Length - 1 are read, so the list needs at least that many entries.
    /// </summary>
    private int[] awardArray = {100, 200, 400, 600, 600, 600, 800};
    /// <summary>
    /// Indexed by the same clamped day as awardArray, so it needs at least seven views.
    /// </summary>
    public SignInItemCotroller[] item;
    public Button GetButton;
    public Button DoubleGetButton;
    public Button CloseButton;
    public GameObject TipsText;
    public GameObject SuccesDialog;
    public Text SuccesText;
    public Button AgainGetButton;
    public Button SuccesCloseButton;
    public Text LastDayText;
    
    /// <summary>
    /// These slot codes are compared with the code that BUAdManager passes to its callbacks to
    /// decide which reward, if any, to pay.
    /// </summary>
    private string _firstVideoCode = "SIGN_IN_REWARD_SLOT_ID"; // 签到领奖
    private string _secondVideoCode = "SIGN_IN_AGAIN_SLOT_ID"; // 再次领取奖
    private string _fullVideoCode = "SIGN_IN_FULL_SLOT_ID"; // 激励视频

    private int _awardCount;
    /// <summary>
    /// Cleared when a reward video is requested and set back by the video callback or the SDK
    /// verify handler, so a second tap during a pending video does nothing.
    /// </summary>
    private bool _canClick = true;
    /// <summary>
    /// Set once any award is paid; OnDestroy reads it to decide whether to play the collect effect.
    /// </summary>
    private bool _isGetAward = false;
    Task<RewardVideoAd> _loadfirstVideoTask;
    Task<RewardVideoAd> _loadsecondVideoTask;

    void Awake()
    {
        awardArray = GameConst.Instance.GetSignInOptiond;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed dialog from
    /// receiving SDK reward callbacks.
    /// </summary>
    void OnEnable() {
        BUAdManager.Instance.OnRewardVerify += _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    void OnDisable() {
        BUAdManager.Instance.OnRewardVerify -= _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName) {
        // The clamp keeps the index inside the seven-slot arrays: a stored dayCount of 9 gives day
        // 6.
        int day = StorageManager.Instance.storage.dayCount > 6 ? 6 : StorageManager.Instance.storage.dayCount;
        if (code.Equals(_firstVideoCode)) {
            if (verify) {
                // A verified first-slot video pays the doubled award, the same path the double
                // button takes.
                _getAward(true);

                Dictionary<string, string> analysis = new Dictionary<string, string>();
                analysis.Add("state", "video");
                AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        } else if (code.Equals(_secondVideoCode)) {
            if (verify) {
                // The second slot pays the plain, undoubled award and closes the dialog.
                Game2dController.Instance.AddDiamond(awardArray[day]);
                Destroy(this.gameObject);

                Dictionary<string, string> analysis = new Dictionary<string, string>();
                analysis.Add("state", "againvideo");
                AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        // This runs for every code, including slots this dialog did not request, so any verify
        // callback re-enables clicks.
        _canClick = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        DiamondAwardManager.Instance.UpdateAwardTime();
        // Items and button visibility are painted before listeners are attached, so the first
        // frame already reflects the stored sign-in state.
        _init();

        _initButton();

        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("sign_prize", eventValue);
    }

    private void _init() {
        _initItem();
        SetGetStatus();
    }

    private void _initButton() {
        GetButton.onClick.AddListener(_clickGetButton);
        DoubleGetButton.onClick.AddListener(_clickDoubleGetButton);

        CloseButton.onClick.AddListener(() =>{
            Dictionary<string, string> analysis = new Dictionary<string, string>();
            analysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);

            Destroy(this.gameObject);
        });

        SuccesCloseButton.onClick.AddListener(() =>{
            Dictionary<string, string> analysis = new Dictionary<string, string>();
            analysis.Add("state", "againcancel");
            AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);

            Destroy(this.gameObject);
        });

        AgainGetButton.onClick.AddListener(_clickAgainGetButton);
    }

    private void _clickAgainGetButton() {
        if (!_canClick)
            return;

        _canClick = false;
        // The day is read at click time, so the callback pays for that day even if the stored
        // count changes before the video ends.
        int day = StorageManager.Instance.storage.dayCount > 6 ? 6 : StorageManager.Instance.storage.dayCount;
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "againclick");
        AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);

        GameConst.Instance.sdkManager.showRewardVideo("sign_again", () => {
            // Pays awardArray[day] once more, not doubled, on top of what _getAward already paid.
            Game2dController.Instance.AddDiamond(awardArray[day]);
            Destroy(this.gameObject);
            _canClick = true;
        });
    }

    private void _clickGetButton() {        
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "normal");
        AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);

        // There is no _canClick check here. _getAward hides this button through SetGetStatus,
        // which stops a second plain claim.
        _getAward(false);
        // The full-screen ad is shown only when the sign-full flag is 1 and the audit status is 0,
        // and only after the award is already paid.
        if (GameConst.Instance.SignFullAd == 1 && ConfigManager.Instance.AuditStatus == 0) {
            _showFullAd();
        }
    }

    private void _clickDoubleGetButton() {
        if (!_canClick)
            return;
            
        _canClick = false;

        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "click");
        AnalysisManager.Instance.TriggerCustomEvent("sign_prize", analysis);

        GameConst.Instance.sdkManager.showRewardVideo("sign_double", () => {
            _getAward(true);
            _canClick = true;
        });
    }

    /// <summary>
    /// Pays the clamped day's award, doubled when isDoule is true. For example, an award of 600
    /// becomes 1200. It then marks that day's view as taken, shows the success panel with the paid
    /// amount, and logs the sign event.
    /// </summary>
    private void _getAward(bool isDoule) {
        _isGetAward = true;
        AudioManager.Instance.PlayEffect(AudioName.get_reward);
        int day = StorageManager.Instance.storage.dayCount > 6 ? 6 : StorageManager.Instance.storage.dayCount;
        _awardCount = awardArray[day];
        _awardCount = isDoule ? _awardCount * 2 : _awardCount;
        SuccesText.text = "+" + _awardCount;
        Game2dController.Instance.AddDiamond(_awardCount);
        item[day].SetGetStatus(true);
        // Set before the red point and SetGetStatus run, so both hide the claim prompts in the
        // same call.
        StorageManager.Instance.storage.canNotSignIn = true;
        Game2dController.Instance.SignInRedPoint.SetActive(!StorageManager.Instance.storage.canNotSignIn);
        SetGetStatus();
        SuccesDialog.SetActive(true);
        _canClick = true;

        Dictionary<string, string> analysis = new Dictionary<string, string>();
        // The logged state is the 1-based day: a dayCount of 0 logs "1".
        analysis.Add("state", (StorageManager.Instance.storage.dayCount + 1).ToString());
        AnalysisManager.Instance.TriggerCustomEvent("sign", analysis);
    }

    /// <summary>
    /// Marks every slot before the clamped day as taken and writes each slot's award text. The
    /// current slot is highlighted when a claim is still open; otherwise it is shown as taken.
    /// </summary>
    private void _initItem() {
        int day = StorageManager.Instance.storage.dayCount > 6 ? 6 : StorageManager.Instance.storage.dayCount;
        for (int i = 0; i < item.Length; i++) {
            if (i < day) {
                item[i].SetGetStatus(true);
            } else {
                item[i].SetGetStatus(false);
            }
            item[i].CountText.text = "+" + awardArray[i];
        }
        if (!StorageManager.Instance.storage.canNotSignIn) {
            item[day].SetHight();
        } else {
            item[day].SetGetStatus(true);
        }

        // Up to dayCount 6 the last slot's label is fixed. After that it shows dayCount + 1, for
        // example 10 when dayCount is 9, while the slot itself keeps using award index 6.
        if (StorageManager.Instance.storage.dayCount <= 6) {
            LastDayText.text = "第7天";
        } else {
            LastDayText.text = "第" + (StorageManager.Instance.storage.dayCount + 1) + "天";
        }
    }

    /// <summary>
    /// Both claim buttons show only while signing in is still allowed. The tip text shows only
    /// after the claim.
    /// </summary>
    public void SetGetStatus() {
        GetButton.gameObject.SetActive(!StorageManager.Instance.storage.canNotSignIn);
        DoubleGetButton.gameObject.SetActive(!StorageManager.Instance.storage.canNotSignIn);
        TipsText.SetActive(StorageManager.Instance.storage.canNotSignIn);
    }

    private void _showFullAd() {
        GameConst.Instance.sdkManager.showFullScreenVideoAd("", () =>{});
    }

    void OnDestroy() {
        if (_isGetAward) {
            Game2dController.Instance.ShowCollectDiamondEffect();
        }
        // The interaction ad is queued only when a positive delay is configured and the SDK's
        // interval check passes; the delay value is passed straight to Loom.
        if (GameConst.Instance.homepage_button_delayed > 0 && GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction()) {
            Loom.QueueOnMainThreadWithDely(()=>{
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button", null);
            }, GameConst.Instance.homepage_button_delayed);
        }
    }

    ///////////////////////////临时视频回调
    public void _onVideoClose(string code, RewardVideoAd rewardAD) {
        if (code.Equals(_firstVideoCode)) {
        } else if (code.Equals(_secondVideoCode)) {
        } 
    }
}
