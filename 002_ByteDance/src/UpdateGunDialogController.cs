/*
 * Offers to raise a quick-bought gun from a start level to a target level in exchange for a
 * rewarded video. Init must be called after creation: it shows the banner, places both gun prefabs
 * with names and levels, and wires the buttons. Closing calls FastBuyGun with 0, and a finished
 * video calls it with the target level. On destroy, FastBuyManager's count is reset after
 * FastBuyUpdateTimeCtr seconds.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;

public class UpdateGunDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button UpdateButton;
    public GameObject StartGun;
    public Text StartGunName;
    public Text StartLevel;
    public GameObject TargetGun;
    public Text TargetGunName;
    public Text TargetLevel;
    
    private int _targetLevel;
    private int _startLevel;
    private bool _canClick = true;
    private String _videoCode = "923369847";
    private Task<RewardVideoAd> _loadTask;
    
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
    
    public void Init(int startLevel, int targetLevel)
    {
        // The banner appears only once Init runs; each exit path hides it again.
        GameConst.Instance.sdkManager.showbanner("banner");
        
        _startLevel = startLevel;
        _targetLevel = targetLevel;
        var startPrefabName = SkinManager.Instance.GetEquipSkinPrefabName(startLevel);
        var startShowName = SkinManager.Instance.GetShowName(startLevel);
        GameObject startGunPrefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + startPrefabName);
        // Missing prefabs fall back to Mauser, and the target gun below does the same.
        startGunPrefab = startGunPrefab ? startGunPrefab : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        Instantiate(startGunPrefab, StartGun.transform);
        StartLevel.text = "LV." + _startLevel;
        StartGunName.text = startShowName;

        var targetPrefabName = SkinManager.Instance.GetEquipSkinPrefabName(targetLevel);
        var targetShowName = SkinManager.Instance.GetShowName(targetLevel);
        GameObject targetGunPrefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + targetPrefabName);
        targetGunPrefab = targetGunPrefab ? targetGunPrefab : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        Instantiate(targetGunPrefab, TargetGun.transform);
        TargetLevel.text = "LV." + _targetLevel;
        TargetGunName.text = targetShowName;
        // Listeners are added in Init rather than Start, so the buttons do nothing until Init has
        // run.
        CloseButton.onClick.AddListener(() =>
        {
            Game2dController.Instance.FastBuyGun(0);
            Destroy(gameObject);
            GameConst.Instance.sdkManager.hidebanner();
        });
        UpdateButton.onClick.AddListener(_clickUpdateButton);
    }

    private void _clickUpdateButton()
    {
        // Repeat clicks are ignored while a video is pending; the video callback or
        // _getVideoReward resets the flag.
        if (!_canClick) return;
        _canClick = false;
        GameConst.Instance.sdkManager.showRewardVideo("upgrade_gun", () =>
        {
            _updateGunLevel();
            _canClick = true;
        });
    }
    
    private void _updateGunLevel()
    {
        Game2dController.Instance.FastBuyGun(_targetLevel);
        // Destroy is deferred to frame end, so the tip and banner calls after it still run.
        Destroy(gameObject);
        GloablCanvasManager.Instance.ShowTips("升级成功");
        GameConst.Instance.sdkManager.hidebanner();
    }

    private void _getVideoReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardName)
    {
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                _updateGunLevel();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        // Runs for every reward event, including other codes, so any such event re-enables the
        // button.
        _canClick = true;
    }

    public void _onVideoClose(string code,RewardVideoAd rewardAD)
    {
        if (!code.Equals(_videoCode))
        {
            return;
        }
    }
    
    private void OnDestroy()
    {
        // The delayed lambda uses no member of this dialog, so it can run after the dialog is
        // gone.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            FastBuyManager.Instance.count = 0;
        },GameConst.Instance.FastBuyUpdateTimeCtr);
    }
}
