/*
 * Runs the prize-wheel dialog. Start fills the slot labels from DialManager.dialData, wires the
 * buttons and shows the remaining free spins. A Get click plays a reward video, and either its
 * completion callback or a verified OnRewardVerify event carrying this dialog's code calls
 * _starDial. _starDial spends one free spin, picks the award index and tweens Context. When the
 * tween completes, _getAward grants the prize by the item's Type. _banButton blocks every button
 * during a spin, and _canClick blocks repeated Get clicks while an ad is pending.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ByteDance.Union;
using ElreRel;

public class DialDialogController : MonoBehaviour {
    /// <summary>
    /// Label i shows dialData[i].Desc, so this list must not be longer than dialData.
    /// </summary>
    public List<Text> ItemTextList;
    public Button CloseButton;
    public Button TipsButton;
    public GameObject DialTipsDialog;

    public Button GetButton;
    public Button OverGetButton;
    public GameObject Context;
    public GameObject SpeedAni;

    public Text TimeText;
    public Text CountText;

    // 上一个角度
    private int _lastAngle = 0;
    // 上一个index
    private int _lastIndex = 0;
    /// <summary>
    /// Slot picked for the current spin; the tween's completion callback and _getAward both read
    /// it.
    /// </summary>
    private int _index = 0;
    // 默认转动圈数
    private int _rotaCount = 10;

    // 禁用所有按钮
    private bool _banButton = false;
    // 是否能点击 解决视频签名错误多次点击
    private bool _canClick = true;

    /// <summary>
    /// Easing curve, set in the inspector, for the 6-second spin tween.
    /// </summary>
    public AnimationCurve Curve;
    private Task<RewardVideoAd> _loadTask;

    /// <summary>
    /// _updateCountText already calls _showButton, so button visibility is set twice here with the
    /// same result.
    /// </summary>
    private void Start() {
        _initItem();
        _initButton();
        _updateTimeText();
        _updateCountText();
        _showButton();
    }

    /// <summary>
    /// Ad events are shared by every reward dialog, so each handler filters on its own video code;
    /// OnDisable removes the handlers so a destroyed dialog stops receiving them.
    /// </summary>
    private void OnEnable() {
        EarningsManager.Instance.DialCountAdd += _updateCountText;
        EarningsManager.Instance.DialTimeChange += _updateTimeText;
        BUAdManager.Instance.OnRewardVerify += _getFreeReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable() {
        EarningsManager.Instance.DialCountAdd -= _updateCountText;
        EarningsManager.Instance.DialTimeChange -= _updateTimeText;
        BUAdManager.Instance.OnRewardVerify -= _getFreeReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    /// <summary>
    /// UpdateDialTime is read as seconds, for example 3725 gives 01:02:05; TimeSpan.Hours drops
    /// whole days, so 90000 seconds shows 01:00:00.
    /// </summary>
    private void _updateTimeText() {
        TimeSpan ts = new TimeSpan(0, 0, Convert.ToInt32(StorageManager.Instance.storage.UpdateDialTime));
        TimeText.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// DialCountAdd therefore refreshes the Get/Over button swap as well as the text; the colour
    /// tag is Unity rich text.
    /// </summary>
    private void _updateCountText() {
        _showButton();
        CountText.text = "免费次数:<color=#0CFF00>(" + StorageManager.Instance.storage.DialCount + "/" + DialManager.Instance.maxCount + ")</color>";
    }

    private void _initItem() {
        for (int i = 0; i < ItemTextList.Count; i++) {
            ItemTextList[i].text = DialManager.Instance.dialData[i].Desc;
        }
    }

    private void _initButton() {
        GetButton.onClick.AddListener(_onClickGetButton);
        CloseButton.onClick.AddListener(_onClickCloseButton);
        TipsButton.onClick.AddListener(_onClickTipsButton);
        OverGetButton.onClick.AddListener(() => {
            GloablCanvasManager.Instance.ShowTips("免费次数已用完，请稍后再试");
        });
    }

    /// <summary>
    /// A count of zero or less shows the Over button, whose click only shows a tip.
    /// </summary>
    private void _showButton() {
        if (StorageManager.Instance.storage.DialCount <= 0) {
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
        } else {
            GetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
        }
    }

    private void _onClickCloseButton() {
        if (_banButton) {
            return;
        }
        // Destroying the dialog also runs OnDestroy, which may schedule an interstitial.
        Destroy(gameObject);
    }

    private void _onClickTipsButton() {
        if (_banButton) {
            return;
        }
        // The tips dialog is created under this dialog's parent, so it stays up after this dialog
        // closes.
        GameObject.Instantiate(DialTipsDialog, transform.parent);
    }

    private void _onClickGetButton() {
        if (_banButton || !_canClick) {
            return;
        }
        // Locked before the ad starts; released by the video callback, by _getFreeReward, or at
        // once when no free spins are left.
        _canClick = false;
        if (StorageManager.Instance.storage.DialCount <= 0) {
            _canClick = true;
            GloablCanvasManager.Instance.ShowTips("免费次数已用完，请稍后再试");
            return;
        }

        // The completion callback spins the wheel directly and then unlocks the Get button.
        GameConst.Instance.sdkManager.showRewardVideo("daily_reward", () => {
            _starDial();
            _canClick = true;
        });
    }


    // 如果用到更方便
    private string _videoCode = "923369983";
    /// <summary>
    /// Only a verified reward for this code starts a spin; an unverified one just shows a tip.
    /// Either way the click lock is released.
    /// </summary>
    private void _getFreeReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardName) {
        if (code.Equals(_videoCode)) {
            if (verify) {
                _starDial();
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }

        }
        _canClick = true;
    }
    public void _onVideoClose(String code, RewardVideoAd rewardAD) {
        code.Equals(_videoCode);
    }

    /// <summary>
    /// Blocks all buttons and spends the free spin before the animation, so the count drops even if
    /// the dialog closes mid-spin.
    /// </summary>
    private void _starDial() {
        _banButton = true;
        StorageManager.Instance.storage.DialCount--;
        Game2dController.Instance.SetDialRedPoint();
        _index = DialManager.Instance.GetAwardIndex();
        _lastIndex = _index;
        // Reapplies the angle the last spin ended on, so the tween starts from the wheel's resting
        // position.
        Context.transform.rotation = Quaternion.Euler(0, 0, _lastAngle);
        // Ten turns back plus 60 degrees per slot, so six slots; index 2 gives -(3600 - 120) =
        // -3480. FastBeyond360 makes the whole ten turns instead of the shortest way.
        int rotaAngle = -(360 * _rotaCount - _index * 60);
        // The 6-second tween unblocks the buttons and stores the final angle before granting.
        // Index 2 ends at -3480, which equals 120 mod 360, the same value _lastAngle stores.
        Context.transform.DORotate(new Vector3(0, 0, rotaAngle), 6, RotateMode.FastBeyond360).SetEase(Curve).OnComplete(() => {
            _lastAngle = _index * 60;
            _banButton = false;
            _getAward();
        });

    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the switch below still runs after it.
    /// A Type that matches no case grants nothing.
    /// </summary>
    private void _getAward() {
        DialManager.DialItem dialItem = DialManager.Instance.dialData[_index];
        Destroy(gameObject);
        switch (dialItem.Type) {
            // The coin value scales with total earnings, for example Value 2 with earnings 500
            // gives 1000 gold.
            case "cion":
                var coin = dialItem.Value * EarningsManager.Instance.GetAllEarnings();
                Game2dController.Instance.AddGold(coin);
                GloablCanvasManager.Instance.RewardTips(coin, EarnDialogController.EarnType.GOLD);
                break;
            case "diamond":
                Game2dController.Instance.AddDiamond(dialItem.Value);
                GloablCanvasManager.Instance.RewardTips(dialItem.Value, EarnDialogController.EarnType.DIAMOND);
                break;
            case "gun":
                // The gun level is the player level minus Value, with a floor of 1. For example,
                // level 3 with Value 5 gives -2, which becomes 1. Four guns of that level are
                // queued before CreatGun runs.
                int level = StorageManager.Instance.storage.level - dialItem.Value;
                if (level <= 0) {
                    level = 1;
                }
                for (int i = 0; i < 4; i++) {
                    StorageManager.Instance.storage.DialGunList.Add(level);
                }
                DialManager.Instance.CreatGun();
                break;
            case "speed":
                // Starts the speed-up, recomputes all earnings, shows the timer and plays the
                // speed animation under the parent.
                EarningsManager.Instance.SetSpeedUp(dialItem.Value);
                Game2dController.Instance.UpdateAllEarnings();
                Game2dController.Instance.ShowSpeedTimeText(true);
                Instantiate(SpeedAni, transform.parent.transform);
                break;
        }
    }

    /// <summary>
    /// Shows a half-screen interstitial after the configured delay, only when that delay is
    /// positive and the SDK's interval check passes.
    /// </summary>
    void OnDestroy() {
        if (GameConst.Instance.homepage_button_delayed > 0 &&
    GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction()) {
            Loom.QueueOnMainThreadWithDely(() => {
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button");
            }, GameConst.Instance.homepage_button_delayed);
        }
    }
}
