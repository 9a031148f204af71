/*
 * Shown after a new gun level unlocks. It displays that gun through the live gun render texture,
 * its stats as text and sliders, and a diamond reward read by the stored level. At or below
 * GetGunlevelDiamondCtrl the reward is claimed directly; above it only a video button is offered,
 * possibly after a delay followed by a feed ad. Claiming adds diamonds and closes the dialog.
 * Closing restores the shown gun and hides the banner. On destroy, follow-up dialogs may be
 * created depending on the level.
 */
using System;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class UnlockDialogController : MonoBehaviour
{
    public RawImage IconImage;
    public Text NameText;
    public Button GetButton;
    public Text GetCountText;
    public Button GetVideoButton;
    public Text GetCountVideoText;

    public Button CloseButton;
    private int _diamondCount;
    private String _videoCode = "923369172";

    public Slider PowerSlider;
    public Slider BulletNumberSlider;
    public Slider RecoilSlider;

    public Text PowerText;
    public Text BulletNumberTxet;
    public Text RecoilText;

    public GameObject Finger;
    public GameObject ThemeTipsDialog;
    public GameObject TomorrowThemeTipsDialog;
    public GameObject UnlockGetAgainDialog;
    public GameObject NewTrainTips;
    private Task<RewardVideoAd> _loadTask;

    private GunInfomation _info;
    // Start is called before the first frame update
    void Start()
    {
        GameConst.Instance.sdkManager.showbanner("banner");
        _info = ConfigManager.Instance.GetGunInfomationConfig(StorageManager.Instance.storage.level);
        InitImage();
        InitPropertyInfo();
        CloseButton.onClick.AddListener(_closeDialog);
        GetButton.onClick.AddListener(_onGetAwardClick);
        GetVideoButton.onClick.AddListener(_onGetAwardClick);
        NameText.text = SkinManager.Instance.GetShowName(StorageManager.Instance.storage.level);
        // diamondReward is zero-based, so level 1 reads the first entry. The stored level must be
        // at least 1 and within the array.
        _diamondCount = ConfigManager.Instance.shopInfo
            .diamondReward[StorageManager.Instance.storage.level - 1];
        GetCountText.text = "领取 x" + _diamondCount;
        GetCountVideoText.text = _diamondCount.ToString();
        // 是否显示新手引导
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            Finger.SetActive(true);
        }
        // 关卡是否大于枪型解锁限制（有新枪立刻播放视频）
        if (StorageManager.Instance.storage.level > GameConst.Instance.GetGunlevelDiamondCtrl)
        {
            // Both buttons start hidden. When original_ad_show is 1, the video button appears
            // after next_button_delayed seconds; otherwise it appears at once.
            GetButton.gameObject.SetActive(false);
            GetVideoButton.gameObject.SetActive(false);
            if (GameConst.Instance.original_ad_show == 1)
            {
                // Loom runs this later on the main thread. After revealing the button, it
                // schedules showfeed after original_ad_delay_time seconds; Invoke looks the method
                // up by name.
                void ShowVideoButton()
                {
                    // The dialog may have closed before the delay ran out.
                    if (this == null) return;
                    GetVideoButton.gameObject.SetActive(true);
                    Invoke(nameof(showfeed), GameConst.Instance.original_ad_delay_time);
                }
                Loom.QueueOnMainThreadWithDely(ShowVideoButton,GameConst.Instance.next_button_delayed);
            }
            else
            {
                GetVideoButton.gameObject.SetActive(true);
            }
        }
        else
        {
            GetButton.gameObject.SetActive(true);
            GetVideoButton.gameObject.SetActive(false);
        }
    }

    private void showfeed()
    {
        GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad","UnlockDialogController");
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
    
    private void InitImage()
    {
       // texelSize is 1/width and 1/height, so y/x equals width/height. A 512x256 texture gives 2,
       // so the icon keeps its height and its width becomes twice that.
       float ratio = Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.y /
                     Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.x;
        IconImage.GetComponent<RectTransform>().sizeDelta 
            = new Vector2(IconImage.GetComponent<RectTransform>().sizeDelta.y * ratio, IconImage.GetComponent<RectTransform>().sizeDelta.y) ;
        IconImage.texture = Game2dController.Instance.showAreaController.gunAreaTexture;
        // The render texture shows the unlocked level's gun until _closeDialog hides it.
        Game2dController.Instance.showGunController.ShowOtherGun(
            StorageManager.Instance.storage.level
        );
    }
    
    private void InitPropertyInfo()
    {
        PowerText.text = _info.DPS.ToString();
        BulletNumberTxet.text = _info.Capacity.ToString();
        RecoilText.text = _info.Recoil.ToString();
        PowerSlider.value = _info.ProgressBarLength;
        // ProgressBarLength is used as is, while capacity and recoil are scaled down. Capacity 30
        // gives 0.3 and recoil 2 gives 0.5.
        BulletNumberSlider.value = _info.Capacity / 100f;
        RecoilSlider.value = _info.Recoil / 4f;
    }
    
    private void _closeDialog()
    {
        Game2dController.Instance.showGunController.HideOtherGun();
        // The displayed gun is switched to the newly unlocked level before the display is
        // refreshed.
        StorageManager.Instance.storage.showGunData.level = StorageManager.Instance.storage.level;
        Game2dController.Instance.UpdateShowItem();
        Destroy(gameObject);
        GameConst.Instance.sdkManager.hidebanner();
    }
    
    private void _onGetAwardClick()
    {
        // 判断新手引导步骤
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(9);
        }
        AudioManager.Instance.PlayEffect(AudioName.get_reward,1f);
        // 关卡是否大于枪型解锁限制（有新枪立刻播放视频）
        if (StorageManager.Instance.storage.level > GameConst.Instance.GetGunlevelDiamondCtrl)
        {
            GameConst.Instance.sdkManager.showRewardVideo("unlock_gun", () =>
            {
                _earnReward();
            });
        }
        else
        {
            _earnReward();
        }
    }
    
    private void _getVideoReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardName)
    {
        // Grants the reward only for events carrying this dialog's code with verify set;
        // unverified ones just show a tip.
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                _earnReward();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
    }

    private void _earnReward()
    {
        // Diamonds are added before closing. The collect effect still plays because Destroy only
        // takes effect at frame end.
        Game2dController.Instance.AddDiamond(_diamondCount);
        _closeDialog();
        Game2dController.Instance.ShowCollectDiamondEffect();
    }

    public void _onVideoClose(string code,RewardVideoAd rewardAD)
    {
        if (!code.Equals(_videoCode))
        {
            return;
        }
    }
    
    void OnDestroy()
    {
        Game2dController.Instance.ShowChangeGunEffect();
        // At or above GetAgainLevel the get-again dialog is created, and at or above
        // TarinTipsLevel the training tip. Both go under this dialog's parent, so they outlive it.
        if (StorageManager.Instance.storage.level >= GameConst.Instance.GetAgainLevel)
        {
            Instantiate(UnlockGetAgainDialog, transform.parent);
        }
        if(StorageManager.Instance.storage.level >= GameConst.Instance.TarinTipsLevel)
        {
            Instantiate(NewTrainTips,transform.parent);
        }
    }
}
