/*
 * Offers a trial of a stronger gun before a level. Start picks a level 5 above the current stage's
 * recommended level, capped at 50, and shows that gun's model and name. The close button spends
 * one power and plays on with the current gun. The try button plays a rewarded video and then,
 * through _recommend, spends one power, switches to the recommended gun and plays. The continue
 * button reactivates the parent object and closes. Play means restarting through the scene
 * controller if one was given to Init, or else loading WorkshopScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;
using System.Threading.Tasks;

public class RecommendDialogController : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button CloseButton;

    /// <summary>
    /// 领取按钮
    /// </summary>
    public Button BlackButton;

    /// <summary>
    /// 试用按钮
    /// </summary>
    public Button GoToButton;

    /// <summary>
    /// 等级提示
    /// </summary>
    public Text LevelTipsText;

    /// <summary>
    /// 枪容器
    /// </summary>
    public GameObject GunContainer;

    //操作
    //防止多次点击事件
    private bool _canClick = true;

    //广告ID
    private string _videoCode = "YOUR_RECOMMEND_REWARD_VIDEO_CODE";

    //操作
    private GunInfomation _gunInfomation;
    /// <summary>
    /// The recommended gun level chosen in Start, used by _initInfo for the model and by _recommend
    /// for the gun change.
    /// </summary>
    private int _level;
    /// <summary>
    /// When set, playing restarts the level through this controller. When null, WorkshopScene is
    /// loaded instead.
    /// </summary>
    private LevelBaseSceneController _sceneController;
    /// <summary>
    /// Reactivated by the continue button. Null is allowed and skipped.
    /// </summary>
    private GameObject _parent;
    //视频
    private Task<RewardVideoAd> _loadTask;


    private void Start()
    {
        var eventPara = new Dictionary<string, string>()
        {
            {"state","open"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("recommend", eventPara);

        // For example, a RecommendLevel of 20 gives 25, while 47 gives 52, which is capped to 50.
        int recommendLevel = ConfigManager.Instance.GetGameLevel(StorageManager.Instance.storage.gateLevel).RecommendLevel + 5;
        if(recommendLevel > 50)
        {
            recommendLevel = 50;
        }

        _level = recommendLevel;
        _gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(recommendLevel);
        _initInfo();

        

        CloseButton.onClick.AddListener(_clickCloseButton);
        GoToButton.onClick.AddListener(_clickGoToButton);
        BlackButton.onClick.AddListener(_clickBlackButton);

        // Turns the close button on after a delay of 2. The null check covers the dialog being
        // destroyed before the delay ends.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (CloseButton)
            {
                CloseButton.gameObject.SetActive(true);
            }

        }, 2);
    }

    #region 生命周期函数封装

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

    #endregion

    /// <summary>
    /// Both values are read only in click handlers, so Init must be called before the player can
    /// click.
    /// </summary>
    public void Init(GameObject parent, LevelBaseSceneController levelBaseSceneController = null)
    {
        _parent = parent;
        _sceneController = levelBaseSceneController;
    }

    /// <summary>
    /// Logs "close", then spends one power and plays on without the trial. With power 0 the check 0
    /// - 1 &lt; 0 blocks it with a "not enough power" tip.
    /// </summary>
    private void _clickCloseButton()
    {

        var eventPara = new Dictionary<string, string>()
        {
            {"state","close"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("recommend", eventPara);

        if (StorageManager.Instance.storage.power - 1 < 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            return;
        }
        StorageManager.Instance.storage.power -= 1;
        // The dialog is destroyed before returning here. On the scene-load path it is left to the
        // scene change.
        if (_sceneController)
        {
            _sceneController.NextLevelReporte();
            _sceneController.StartGame();
            Destroy(gameObject);
            return;
        }

        _loadScene();
    }

    /// <summary>
    /// Checks power before the video but does not deduct it. _recommend takes the one power after
    /// the video succeeds.
    /// </summary>
    private void _clickGoToButton()
    {
        if (StorageManager.Instance.storage.power - 1 < 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            return;
        }

        if (!_canClick)
        {
            return;
        }
        _canClick = false;

        //体力扣除
        GameConst.Instance.sdkManager.showRewardVideo("thislevel_try", ()=> 
        {
            // Runs when the SDK reports the video as finished. It also re-enables clicks, which
            // were blocked while the video was pending.
            _recommend();
            _canClick = true;
        });

    }

    //奖励
    private void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
    {
        // Only this dialog's video code triggers the trial. Any event resets _canClick.
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                //播放成功
                _recommend();


            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }

        _canClick = true;
    }

    /// <summary>
    /// Applies the trial: switches the gun info to _level, spends one power, counts a trial use and
    /// logs "success". It is reached from both video paths.
    /// </summary>
    private void _recommend()
    {
        //换算属性

        InfoManager.Instance.ChangeGunInfo(_level);
        StorageManager.Instance.storage.power -= 1;
        StorageManager.Instance.storage.TryOutGunCount += 1;

        var eventPara = new Dictionary<string, string>()
        {
            {"state","success"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("recommend", eventPara);

        // Destroys the dialog first and then restarts the level through the scene controller.
        if (_sceneController)
        {
            Destroy(gameObject);
            _sceneController.NextLevelReporte();
            _sceneController.StartGame();
            return;
        }
        _loadScene();
    }

    private void _loadScene()
    {
        // Loads WorkshopScene, stops the music and clears the recruit and train tutorial tips.
        SceneManager.LoadSceneAsync("WorkshopScene").completed += GloablCanvasManager.Instance.LoadCompleted; ;
        AudioManager.Instance.StopBgm();
        TutorialStepManager.Instance.lastShowTips = GameType.LastShowTips.Recruit;
        TutorialStepManager.Instance.showRecruitTip = false;
        TutorialStepManager.Instance.showTrainTip = false;
    }

    /// <summary>
    /// Skips both the trial and the power cost: logs "continue", shows the parent again and closes.
    /// </summary>
    private void _clickBlackButton()
    {

        var eventPara = new Dictionary<string, string>()
        {
            {"state","continue"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("recommend", eventPara);

        if (_parent)
        {
            _parent.SetActive(true);
        }
        Destroy(gameObject);
    }

    //初始化界面UI
    private void _initInfo()
    {
        // The prefab name and display name both come from the recommended level.
        string name = SkinManager.Instance.GetEquipSkinPrefabName(_level);
        LevelTipsText.text = SkinManager.Instance.GetShowName(_level);
        GameObject go = ResourceManager.Instance.LoadResource("ShopGunItem/" + name);

        // Falls back to the Mauser prefab when the level's prefab cannot be loaded, so the
        // container is never left empty.
        if (!go)
        {
            go = ResourceManager.Instance.LoadResource("ShopGunItem/" + "Mauser");
        }

        Instantiate(go, GunContainer.transform);
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        code.Equals(_videoCode);
    }

}
