/*
 * Offers a second diamond reward, the same size as the unlock reward, for watching a rewarded
 * video. The award adds diamonds, shows the global reward tip, then closes the dialog and hides
 * the banner. Closing without watching only destroys the dialog and hides the banner.
 */
using System;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class UnlockGetAgainController : MonoBehaviour
{
    public Button CloseButton;
    public Button GetButton;
    public Text CountText;
    private int _diamondCount;
    private bool _canClick = true;
    private String _videoCode = "923369944";
    private Task<RewardVideoAd> _loadTask;
    // Start is called before the first frame update
    void Start()
    {
        GameConst.Instance.sdkManager.showbanner("banner");
        // Uses the same zero-based lookup as the unlock dialog: level 1 reads diamondReward[0].
        _diamondCount = ConfigManager.Instance.shopInfo.diamondReward[StorageManager.Instance.storage.level - 1];
        CountText.text = "再领取钻石+" + _diamondCount;
        CloseButton.onClick.AddListener(_clickCloseButton);
        GetButton.onClick.AddListener(_clickGetButton);
    }

    private void OnEnable()
    {
        BUAdManager.Instance.OnRewardVerify += _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _clickCloseButton()
    {
        Destroy(gameObject);
        GameConst.Instance.sdkManager.hidebanner();
    }

    private void _clickGetButton()
    {
        // While a video is pending, clicks are ignored; the video callback and every reward event
        // set the flag back.
        if (!_canClick) return;
        _canClick = false;
        GameConst.Instance.sdkManager.showRewardVideo("unlock_second", () =>
        {
            _getAward();
            _canClick = true;
        });
    }

    private void _getVideoReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardNam)
    {
        // Events with another code give no reward, but the line after this block still re-enables
        // the button.
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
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
        AudioManager.Instance.PlayEffect(AudioName.get_reward,1f);
        Game2dController.Instance.AddDiamond(_diamondCount);
        GloablCanvasManager.Instance.RewardTips(_diamondCount, EarnDialogController.EarnType.DIAMOND);
        _canClick = true;
        // Destroy is deferred to frame end, so hiding the banner afterwards still runs.
        Destroy(gameObject);
        GameConst.Instance.sdkManager.hidebanner();
    }
    
    public void _onVideoClose(string code,RewardVideoAd rewardAD)
    {
        if (!code.Equals(_videoCode))
        {
            return;
        }
    }
}
