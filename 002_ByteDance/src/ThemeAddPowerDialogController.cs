/*
 * Grants stamina ("power") in exchange for a rewarded video. The get button goes through the SDK
 * manager's showRewardVideo, whose callback grants the power. While the dialog is enabled, it also
 * listens to the ad manager's reward-verify event and grants power when that event carries this
 * dialog's video code. Granting adds the configured amount to stored theme power, caps it at the
 * configured maximum, raises the earnings manager's power event and destroys the dialog. A click
 * flag blocks repeat taps until a callback resets it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class ThemeAddPowerDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GetButton;
    public Text PowerText;

    private Task<RewardVideoAd> _loadTask;
    /// <summary>
    /// Cleared on tap and set again by either reward path, so a second tap while an ad is pending
    /// is ignored.
    /// </summary>
    private bool _canClick = true;

    private string _videoCode = "THEME_POWER_REWARD_VIDEO_ID";
    // Start is called before the first frame update
    void Start()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("physical", analysis);

        CloseButton.onClick.AddListener(() =>
        {
            Dictionary<string, string> closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("physical", closeAnalysis);
            Destroy(this.gameObject);
        });
        GetButton.onClick.AddListener(_clickGetButton);
        PowerText.text = "+" + GameConst.Instance.PowerAddCout + " 体力值";
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the singleton's events from
        // calling into this dialog once it is disabled or destroyed.
        BUAdManager.Instance.OnRewardVerify += _getReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _addPower()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "success");
        AnalysisManager.Instance.TriggerCustomEvent("physical", analysis);

        StorageManager.Instance.storage.themePower += GameConst.Instance.PowerAddCout;
        // Example: with a max of 10, a stored power of 9 and an add count of 5, the sum of 14 is
        // clamped back to 10.
        if (StorageManager.Instance.storage.themePower > (int)GameConst.Instance.GetPhysicalStrength["max"])
        {
            StorageManager.Instance.storage.themePower = (int)GameConst.Instance.GetPhysicalStrength["max"];
        }
        GloablCanvasManager.Instance.ShowTips("增加体力成功");
        // This event lets listeners such as the level dialog redraw their stamina text, so it must
        // come after the storage update above.
        EarningsManager.Instance.DispatchThemeAddProwerEvent();//发送本地轮询通知
        Destroy(gameObject);
    }

    private void _clickGetButton()
    {
        if (!_canClick)
        {
            return;
        }
        _canClick = false;
        GameConst.Instance.sdkManager.showRewardVideo("add_strength", () =>
        {
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _addPower();
            _canClick = true;
        });
    }
    private void _getReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardNam)
    {
        // Only events carrying _videoCode grant power; an unverified event shows an error tip
        // instead.
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                _addPower();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        // Reset whatever the event's code, so a verify event for another video also re-enables the
        // get button.
        _canClick = true;
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        if (code.Equals(_videoCode))
        {
            // 关闭，靠ad编号来区分是哪一个ad
        }
    }
}
