/*
 * Offers a trial of a gun five levels above the current theme level's recommended level, capped at
 * 50, before the next theme level starts. The close button spends one themePower and starts the
 * level as is. The go-to button plays a rewarded video, then equips the trial gun and spends the
 * power. The black button re-shows the parent object instead. Starting goes through the
 * LevelBaseSceneController given to Init or, without one, loads the theme's scene. Each path sends
 * a "recommend" analytics event with its state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

public class ThemeRecommendDialogController : MonoBehaviour
{
    private bool _canClick = true;
    /// <summary>
    /// Reward events from the ad manager carry a code; only events whose code equals _videoCode are
    /// acted on.
    /// </summary>
    private String _videoCode = "923369791";

    public Button CloseButton;
    public Button BlackButton;
    public Button GoToButton;
    public Text LevelTipsText;
    public GameObject GunContainer;
    private GunInfomation _gunInfomation;
    private int _level;
    private LevelBaseSceneController _sceneController;

    public Image Bg;

    public Sprite FuritSprite;
    public Sprite DrinkSprite;
    
    
    private GameObject _parent;
    private Task<RewardVideoAd> _loadTask;

    // Start is called before the first frame update
    void Start()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("recommend", data);
        
        _updateBg();
        // The gate level stored for the current theme selects the config entry. For example, a
        // RecommendLevel of 47 gives 52, which the next line caps at 50.
        int level = ConfigManager.Instance.GetThemeGameLevel(StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel,
            ThemeManager.Instance.MyTheme).RecommendLevel + 5;
        if (level > 50) level = 50;
        _level = level;
        _gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(level);
        _initInfo();
        CloseButton.onClick.AddListener(_clickCloseButton);
        GoToButton.onClick.AddListener(_clickGoToButton);
        BlackButton.onClick.AddListener(_clickBlackButton);
        
        // The close button appears after a 2 second delay. The check skips it if the dialog was
        // destroyed in the meantime.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (CloseButton)
            {
                CloseButton.gameObject.SetActive(true);
            }
        },2f);
    }

    private void OnEnable()
    {
        // Subscribing only while enabled means a disabled or destroyed dialog stops receiving
        // reward events.
        BUAdManager.Instance.OnRewardVerify += _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _updateBg()
    {
        // Any theme other than fruit or drink keeps the sprite already set on Bg.
        switch (ThemeManager.Instance.MyTheme)
        {
            case GameType.Theme.FruitTheme:Bg.sprite = FuritSprite;break;
            case GameType.Theme.DrinkTheme:Bg.sprite = DrinkSprite;break;
        }
    }
    
    /// <summary>
    /// parent is the object the black button re-shows. A null sceneController makes both start
    /// paths load the theme scene instead.
    /// </summary>
    public void Init(GameObject parent,LevelBaseSceneController levelBaseSceneController = null)
    {
        _parent = parent;
        _sceneController = levelBaseSceneController;
    }

    private void _clickCloseButton()
    {
        var data = new Dictionary<string, string>();
        data.Add("state", "close");
        AnalysisManager.Instance.TriggerCustomEvent("recommend", data);
        
        // Passes only while at least one themePower remains. With zero, a tip is shown and nothing
        // else happens, although the close event has already been sent.
        if (StorageManager.Instance.storage.themePower - 1 < 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            return;
        }
        StorageManager.Instance.storage.themePower -= 1;
        if (_sceneController)
        {
            _sceneController.NextLevelReporte();
            _sceneController.StartGame();
            Destroy(gameObject);
            return;
        }
        _loadScene();
    }

    private void _clickGoToButton()
    {
        if (StorageManager.Instance.storage.themePower - 1 < 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            return;
        }
        // Repeat clicks are ignored while a video is pending; the video callback or
        // _getVideoReward sets the flag back.
        if (!_canClick) return;
        _canClick = false;
        // Power is only checked here; _recommend deducts it once the video callback runs.
        GameConst.Instance.sdkManager.showRewardVideo("theme_recommend_try", () =>
        {
            _recommend();
            _canClick = true;
        });
    }

    private void _getVideoReward(String code, RewardVideoAd rewardAD, bool verify, int rewardNum, String rewardName)
    {
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                _recommend();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        _canClick = true;
    }

    private void _recommend()
    {
        // Applies the trial gun level and counts one more trial, spending one themePower like the
        // close path.
        InfoManager.Instance.ChangeGunInfo(_level);
        
        StorageManager.Instance.storage.themePower -= 1;
        StorageManager.Instance.storage.TryOutGunCount += 1;
        var data = new Dictionary<string, string>();
        data.Add("state", "success");
        AnalysisManager.Instance.TriggerCustomEvent("recommend", data);
        if (_sceneController)
        {
            // Destroy takes effect at frame end, so the scene controller calls below still run.
            Destroy(gameObject);
            _sceneController.NextLevelReporte();
            _sceneController.StartGame();
            return;
        }
        _loadScene();
    }
    
    private void _loadScene()
    {
        // LoadCompleted on the global canvas runs when the async load finishes, while the
        // background music stops right away.
        SceneManager.LoadSceneAsync(ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].SceneName)
            .completed += GloablCanvasManager.Instance.LoadCompleted;
        AudioManager.Instance.StopBgm();
    }

    private void _clickBlackButton()
    {
        var data = new Dictionary<string, string>();
        data.Add("state", "continue");
        AnalysisManager.Instance.TriggerCustomEvent("recommend", data);
        if (_parent)
        {
            _parent.SetActive(true);
        }
        Destroy(gameObject);
    }

    private void _initInfo()
    {
        // The shown name and prefab come from the equipped skin for _level. The Mauser prefab is
        // used if the skin's prefab cannot be loaded.
        var prefabeName = SkinManager.Instance.GetEquipSkinPrefabName(_level);
        LevelTipsText.text = SkinManager.Instance.GetShowName(_level);
        GameObject skin = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabeName);
        skin = skin ? skin : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        Instantiate(skin, GunContainer.transform);
    }

    public void _onVideoClose(string code,RewardVideoAd rewardAD)
    {
        if (!code.Equals(_videoCode))
        {
            return;
        }
    }
}
