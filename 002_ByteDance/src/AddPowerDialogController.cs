/*
 * Dialog that gives the player 体力 (power) in return for watching a rewarded video. Start logs an
 * open event, makes Close log and destroy the dialog, wires the Get button, and shows the fixed
 * amount from GameConst. A Get click calls sdkManager.showRewardVideo, whose callback runs
 * _addPower. While the dialog is enabled it also listens to BUAdManager reward events, and
 * _getReward calls _addPower when the slot code matches and the reward is verified. _canClick is
 * cleared on click and set again by either path, so repeat clicks are ignored until one returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

public class AddPowerDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GetButton;
    public Text PowerText;
    private Task<ByteDance.Union.RewardVideoAd> _loadTask;

    // Start is called before the first frame update
    void Start()
    {
        AnalysisManager.Instance.TriggerCustomEvent("physical", new System.Collections.Generic.Dictionary<string, string>
            {
                { "state", "open" }
            });
        CloseButton.onClick.AddListener(() =>
        {
            AnalysisManager.Instance.TriggerCustomEvent("physical", new System.Collections.Generic.Dictionary<string, string>
            {
                { "state", "close" }
            });
            Destroy(gameObject);
        });
        GetButton.onClick.AddListener(_clickGetButton);
        PowerText.text = "+" + GameConst.Instance.PowerAddCout + " 体力值";
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable stops the singleton's events from
        // calling a disabled or destroyed dialog.
        ElreRel.BUAdManager.Instance.OnRewardVerify += _getReward;
        ElreRel.BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        ElreRel.BUAdManager.Instance.OnRewardVerify -= _getReward;
        ElreRel.BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _addPower()
    {
        AnalysisManager.Instance.TriggerCustomEvent("physical", new System.Collections.Generic.Dictionary<string, string>
        {
            { "state", "success" }
        });
        // Adds the fixed amount, then clamps to the configured max. For example, with max 30,
        // power 28 and amount 5, the sum 33 is cut back to 30.
        StorageManager.Instance.storage.power += GameConst.Instance.PowerAddCout;
        if (StorageManager.Instance.storage.power > (int)GameConst.Instance.GetPhysicalStrength["max"])
        {
            StorageManager.Instance.storage.power = (int)GameConst.Instance.GetPhysicalStrength["max"];
        }
        GloablCanvasManager.Instance.ShowTips("增加体力成功");
        EarningsManager.Instance.DispatchAddProwerEvent();
        // Every successful grant closes the dialog, whichever path led here.
        Destroy(gameObject);
    }

    #region 获得体力值
    private string _videoCode = "YOUR_POWER_REWARD_AD_SLOT_ID";
    private bool _canClick = true;
    void _clickGetButton()
    {
        if (!_canClick)
        {
            return;
        }
        _canClick = false;
        GameConst.Instance.sdkManager.showRewardVideo("add_strength", () =>
        {
            _addPower();
            _canClick = true;
        });
    }

    private void _getReward(string code, ByteDance.Union.RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardNam)
    {
        // Events from other ad slots give no reward, but _canClick is still reset below for any
        // code.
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
        _canClick = true;
    }

    public void _onVideoClose(string code, ByteDance.Union.RewardVideoAd rewardAD)
    {
    }
    #endregion
}
