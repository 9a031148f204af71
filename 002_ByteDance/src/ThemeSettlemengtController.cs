/*
 * Drives the result screen after a themed level. Init, given the level UI controller, credits the
 * level's earnings, builds the progress bar and branches on whether the destroy goal was met. Pass
 * adds bonus gold and, on diamond levels, raises the stored diamond stage and offers a diamond
 * claim; AddLevel then advances the stored level and power. Fall instead shows the retry view with
 * a recommended gun. Claims go through a reward video or straight to _getDiamonReward, whose
 * _isGet flag credits diamonds once. The next and replay buttons open the gun recommendation
 * dialog or spend one power to restart through the scene controller, and the close buttons load
 * the main scene.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using DG.Tweening;
using ElreRel;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ThemeSettlemengtController : MonoBehaviour
{
    public GameObject MainContent;
    public GameObject DiamondDialog;
    public Button DialogCloseButton;
    public Text DialogText;
    public Button AllPassButton;
    public Button AllPassAwardButton;
    public Button NextLevelButton;
    public Button ReplayButton;
    public Button CloseButton;
    public Text LevelText;
    public GameObject AddPowerTips;
    public GameObject Crown;
    public Text PassAwardText;
    public Text AttackAwardText;
    public Sprite FallTitle;
    public Sprite SuccesTitle;
    public Image TitleImage;
    public Text LevelTips;
    public Slider LevelSlider;
    public GameObject LevelCoutPrefab;
    public GameObject DiamondIcon;
    public GameObject DiamondEffect;
    public Text GlodLabel;
    public Text DiamondLabel;
    public Text VitLabel;
    public GameObject StartDiamond;
    public GameObject TargetDiamond;
    public Button VideoGetButton;
    public GameObject Finger;
    public Button BackIndexBtn;
    public GameObject GunContainer;
    public Text FailTipText;
    public Text GunName;
    public GameObject Arrow;
    public GameObject TomorrowThemeTipsDialog;
    /// <summary>
    /// Taken from the UI passed to Init and used to report the next level and restart the game, so
    /// Init must run before any next or replay click.
    /// </summary>
    private LevelBaseSceneController _sceneController;
    private string _videoCode = "YOUR_THEME_REWARD_VIDEO_CODE_ID";
    /// <summary>
    /// Diamonds offered for a diamond level; set in Pass and credited once by _getDiamonReward.
    /// </summary>
    private int _diamondAward;
    /// <summary>
    /// Set on the first diamond credit, so a second call through the video callback or the verify
    /// event adds nothing.
    /// </summary>
    private bool _isGet;
    public Image Bg;
    public Sprite FuritSprite;
    public Sprite DrinkSprite;

    public GameObject ThemeRecommendDialog;
    /// <summary>
    /// Blocks repeat taps on the claim buttons while a video is pending; the video callback or the
    /// verify handler restores it.
    /// </summary>
    private bool _canClick = true;
    private Task<RewardVideoAd> _loadTask;

    public GameObject AddPowerDialog;

    void Start()
    {
        InitButton();
        _updateBg();
        // Labels read the stored totals when Start runs. If Init is called right after
        // instantiation, Start comes later and the totals already include Init's gold.
        GlodLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.gold);
        DiamondLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);

        VitLabel.text = StorageManager.Instance.storage.themePower.ToString();
        // Invoke calls PlayDiamondAni by its name half a second after Start.
        Invoke("PlayDiamondAni", 0.5f);

        // Once the stored diamond stage reaches GetCustomsDiamondCtrl, the video claim button is
        // shown; below it, the free claim button is shown instead.
        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel >= GameConst.Instance.GetCustomsDiamondCtrl)
        {
            VideoGetButton.gameObject.SetActive(true);
            AllPassAwardButton.gameObject.SetActive(false);
        }
        else
        {
            AllPassAwardButton.gameObject.SetActive(true);
            VideoGetButton.gameObject.SetActive(false);
        }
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

    /// <summary>
    /// The base earning is credited here on both outcomes, and Pass adds twice as much again: an
    /// earning of 100 gives 300 gold on a pass and 100 on a failure.
    /// </summary>
    public void Init(LevelBaseUIController workshopGameUI)
    {
        _sceneController = (LevelBaseSceneController)workshopGameUI.SceneController;
        AttackAwardText.text = EarningsManager.Instance.NumberFormat(InfoManager.Instance.WorkshopEarning);
        LevelText.text = InfoManager.Instance.WorkshopLevel.ToString();

        StorageManager.Instance.storage.gold += InfoManager.Instance.WorkshopEarning;
        // Runs before Pass, so the bar uses the diamond stage before Pass may raise it.
        InitLevelProgress();
        // Reaching the destroy goal counts as a pass. AddLevel follows Pass, so the stored level
        // advances only after Pass has read the level just played.
        if (InfoManager.Instance.WorksopDestoryCount >= InfoManager.Instance.WorkshopDestoryGoal)
        {
            AudioManager.Instance.PlayEffect(AudioName.level_success);
            GARRIVAN.UnityWrapper.reportEndStage(InfoManager.Instance.WorkshopLevel, 0, 0, 0, 60,
                (int code, string msg, JObject data, string strData) => { }, (int code, string msg) => { });
            Pass();
            AddLevel();
        }
        else
        {
            AudioManager.Instance.PlayEffect(AudioName.level_fail);
            Fall();
        }
    }

    /// <summary>
    /// On failure, the pass award panel is hidden and the attack award panel moves into its place.
    /// The recommended gun comes from the stored gate level, which a failure leaves unchanged.
    /// </summary>
    private void Fall()
    {
        ReplayButton.gameObject.SetActive(true);
        BackIndexBtn.gameObject.SetActive(true);
        GunContainer.transform.parent.gameObject.SetActive(true);
        FailTipText.gameObject.SetActive(true);
        Arrow.gameObject.SetActive(false);
        PassAwardText.gameObject.transform.parent.gameObject.SetActive(false);
        LevelTips.gameObject.SetActive(false);
        AttackAwardText.gameObject.transform.parent.gameObject.transform.localPosition =
            PassAwardText.gameObject.transform.parent.gameObject.transform.localPosition;
        Crown.SetActive(false);
        AddPowerTips.SetActive(false);
        TitleImage.sprite = FallTitle;
        FailTipText.text = "使用高级枪可以更容易过关";
        var gameLevel = ThemeManager.Instance.GetThemeGameLevel(StorageManager.Instance.storage
            .themeLevelData[ThemeManager.Instance.MyTheme].GateLevel);
        String equipSkinPrefabName = SkinManager.Instance.GetEquipSkinPrefabName(gameLevel.RecommendLevel);
        var model = ResourceManager.Instance.LoadResource("ShopGunItem/"+equipSkinPrefabName);

        // When the skin prefab does not load, the fixed Mauser item is used instead.
        model = model ? model :ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        
        Instantiate(model, GunContainer.transform);
        GunName.text = String.Format("本关推荐等级 LV.{0}" ,gameLevel.RecommendLevel);
    }

    private void Pass()
    {
        InfoManager.Instance.RestGunInfo();
        
        var taskData = ThemeManager.Instance.SetTaskTimes();
        if (taskData != null)
        {
            GloablCanvasManager.Instance.ShowTips("“" + taskData.taskName + "”达成");
        }

        // The event name carries the theme's integer value, e.g. a theme with value 2 gives
        // "user_challenge_2_level"; the state joins active day and gate level, as in "user3_12".
        string activityUserEvent = "user_challenge_" + (int) ThemeManager.Instance.MyTheme + "_level";
        var property = new Dictionary<string, string>();
        property.Add("state",  "user" + StorageManager.Instance.storage.ActiveDay + "_" +
                               StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel );
        AnalysisManager.Instance.TriggerCustomEvent(activityUserEvent, property);
        PassAwardText.text = EarningsManager.Instance.NumberFormat(InfoManager.Instance.WorkshopEarning * 2);
        StorageManager.Instance.storage.gold += InfoManager.Instance.WorkshopEarning * 2;

        TitleImage.sprite = SuccesTitle;
        // On a diamond level, the stored diamond stage rises by one, capped at the theme's group
        // count, and the claim texts show the level's AwardDiamonds.
        if (ThemeManager.Instance.IsDiamdiond(StorageManager.Instance.storage
            .themeLevelData[ThemeManager.Instance.MyTheme].GateLevel))
        {
            StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel++;
            if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel > ConfigManager.Instance.themeGateLevelConfig[ThemeManager.Instance.MyTheme].Count)
            {
                StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel =
                    ConfigManager.Instance.themeGateLevelConfig[ThemeManager.Instance.MyTheme].Count;
            }
            LevelTips.text = "恭喜获得额外的钻石奖励";
            AllPassButton.gameObject.transform.parent.gameObject.SetActive(true);
            var gameLevel = ThemeManager.Instance.GetThemeGameLevel(StorageManager.Instance.storage
                .themeLevelData[ThemeManager.Instance.MyTheme].GateLevel);
            _diamondAward = gameLevel.AwardDiamonds;
            AllPassAwardButton.gameObject.GetComponentInChildren<Text>().text = "领取 +" + _diamondAward;
            VideoGetButton.gameObject.GetComponentInChildren<Text>().text = "领取 +" + _diamondAward;
            DialogText.text = "+" + _diamondAward;
        }
        else
        {
            
            // Levels left before the diamond level equal the group size minus one more than
            // GetLevelIndex: with 5 levels in the group and an index of 2, the tip says 2.
            int sessionLevel = ThemeManager.Instance.GetLevelIndex() + 1;
            int groupLevelCount = ConfigManager.Instance.themeGateLevelConfig[ThemeManager.Instance.MyTheme][
                StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel].Count;
            LevelTips.text = "再过" + (groupLevelCount - sessionLevel + "关,即可领取钻石奖励");
            NextLevelButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the stored gate level on by one, capped at the theme's level count, and gives back one
    /// power point. At or above the configured max, power is clamped to max and the recovery timer
    /// is set to the recovery value. WorkshopLevel is synced so the next round uses the new level.
    /// </summary>
    private void AddLevel()
    {
        StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel++;
        StorageManager.Instance.storage.themePower++;

        if (StorageManager.Instance.storage.themePower >= (int) GameConst.Instance.GetPhysicalStrength["max"])
        {
            StorageManager.Instance.storage.themePowerTime =
                (int) GameConst.Instance.GetPhysicalStrength["recovery"];
            StorageManager.Instance.storage.themePower = (int) GameConst.Instance.GetPhysicalStrength["max"];
        }

        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel >=
            ConfigManager.Instance.themeGameLevelConfig[ThemeManager.Instance.MyTheme].Count)
        {
            StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel =
                ConfigManager.Instance.themeGameLevelConfig[ThemeManager.Instance.MyTheme].Count;
        }

        InfoManager.Instance.WorkshopLevel =
            StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel;
    }

    /// <summary>
    /// The slider value is one more than GetLevelIndex over the group size, e.g. 3 of 5 gives 0.6.
    /// The loop places group size plus one markers, spaced by slider width over group size and
    /// shifted left by half a marker width to centre them. Labels start one below the group's first
    /// entry, so a group starting at 11 with 5 levels reads 10 to 15.
    /// </summary>
    private void InitLevelProgress()
    {
        var levelIndex = ThemeManager.Instance.GetLevelIndex()+1;

        var totalCount =
            ConfigManager.Instance.themeGateLevelConfig[ThemeManager.Instance.MyTheme][
                StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel].Count;
        LevelSlider.value = (float) levelIndex / (float) totalCount;
        var width = LevelSlider.gameObject.GetComponent<RectTransform>().rect.width / totalCount;
        for (var i = 0; i <= totalCount; i++)
        {
            var go = Instantiate(
                LevelCoutPrefab,
                LevelSlider.gameObject.transform
            );
            var x = width * i - go.GetComponent<RectTransform>().rect.width / 2;

            go.transform.localPosition = new Vector3(go.transform.localPosition.x + x, go.transform.localPosition.y,
                go.transform.localPosition.z);
            go.GetComponentInChildren<Text>().text =
                (ConfigManager.Instance.themeGateLevelConfig[ThemeManager.Instance.MyTheme][
                     StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel][0] +
                 i - 1).ToString();
        }
    }

    private void InitButton()
    {
        AllPassButton.onClick.AddListener(OnClickNextLevelButton);
        AllPassAwardButton.onClick.AddListener(OnClickGetButton);
        VideoGetButton.onClick.AddListener(OnClickGetButton);
        NextLevelButton.onClick.AddListener(OnClickNextLevelButton);
        ReplayButton.onClick.AddListener(OnClickReplayButton);
        BackIndexBtn.onClick.AddListener(OnClickCloseButton);
        CloseButton.onClick.AddListener(OnClickCloseButton);
        DialogCloseButton.onClick.AddListener(OnClickDialogCloseButton);
    }

    private void OnClickBlackMainButton()
    {
        SceneManager.LoadSceneAsync("MainScene");
    }

    /// <summary>
    /// Once the gate level is 3 or more and the diamond stage has reached GetCustomsDiamondCtrl,
    /// claiming costs a reward video; otherwise diamonds are granted at once.
    /// </summary>
    private void OnClickGetButton()
    {
        if (!_canClick)
        {
            return;
        }

        _canClick = false;
        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel >= 3)
        {
            if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].HightGetLevel >=
                GameConst.Instance.GetCustomsDiamondCtrl)
            {
                GameConst.Instance.sdkManager.showRewardVideo("theme_gameover_receive", () =>
                {
                    _getDiamonReward();
                    _canClick = true;
                });
            }
            else
            {
                _getDiamonReward();
            }
        }
        else
        {
            _getDiamonReward();
        }
    }

    /// <summary>
    /// Only a matching placement code is acted on: a verified view credits diamonds, and an
    /// unverified one shows a tip. _canClick is restored for any code.
    /// </summary>
    void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
    {
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                _getDiamonReward();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }

        _canClick = true;
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        if (code.Equals(_videoCode))
        {
        }
    }

    /// <summary>
    /// The sound plays on every call, but _isGet lets the diamonds be credited and the dialog open
    /// only once.
    /// </summary>
    private void _getDiamonReward()
    {
        AudioManager.Instance.PlayEffect(AudioName.get_reward);
        if (_isGet) return;
        _isGet = true;
        StorageManager.Instance.storage.diamond += _diamondAward;
        DiamondLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);

        MainContent.SetActive(false);
        DiamondDialog.SetActive(true);
    }

   
    /// <summary>
    /// Closing the diamond dialog plays the effect, hides the claim panel and leaves the next-level
    /// button to continue.
    /// </summary>
    private void OnClickDialogCloseButton()
    {
        ShowDiamondEffect();
        AllPassAwardButton.gameObject.transform.parent.gameObject.SetActive(false);
        NextLevelButton.gameObject.SetActive(true);
        MainContent.SetActive(true);
        DiamondDialog.SetActive(false);
    }

    /// <summary>
    /// On a pass this reads the gate level after AddLevel, so it checks the level about to be
    /// played. When the recommended level exceeds the selected gun level by at least OffestLevel
    /// and try-outs remain, this screen hides and the recommendation dialog takes over; e.g.
    /// recommend 10, gun 7 and offset 3 open the dialog.
    /// </summary>
    private void OnClickNextLevelButton()
    {
        GameLevel gameLevel =
            ConfigManager.Instance.GetThemeGameLevel(
                StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel,
                ThemeManager.Instance.MyTheme);
        if (gameLevel.RecommendLevel - InfoManager.Instance.currentSelectGunLevel >=
            GameConst.Instance.OffestLevel && StorageManager.Instance.storage.TryOutGunCount < GameConst.Instance.TryOutGunCount)
        {
            gameObject.SetActive(false);
            Instantiate(ThemeRecommendDialog, transform.parent)
                .GetComponent<ThemeRecommendDialogController>().Init(gameObject,_sceneController);
        }
        else
        {
            _sceneController.NextLevelReporte();
            Play();
        }
    }

    /// <summary>
    /// Starting needs one power point. With power 0, a tip is shown and, when PowerAddCout is
    /// non-zero, the add-power dialog opens. Otherwise one point is spent, the scene controller
    /// restarts the game and this screen is destroyed.
    /// </summary>
    private void Play()
    {
        if (StorageManager.Instance.storage.themePower - 1< 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            if (GameConst.Instance.PowerAddCout != 0)
            {
                Instantiate(AddPowerDialog,transform.parent);
                return;
            }
        }
        else
        {
            StorageManager.Instance.storage.themePower--;
            _sceneController.StartGame();
            Destroy(gameObject);
        }
    }

    private void OnClickReplayButton()
    {
        Play();
    }

    void OnClickCloseButton()
    {
        SceneManager.LoadSceneAsync("MainScene");
    }

    /// <summary>
    /// Scales the start diamond to 1.5 in half a second, then moves it to the target while scaling
    /// it back to 1. When the shrink ends, the start diamond is destroyed and the target is shown.
    /// </summary>
    private void PlayDiamondAni()
    {
        StartDiamond.SetActive(true);
        StartDiamond.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f).SetEase(Ease.Flash).OnComplete(() =>
        {
            StartDiamond.transform.DOMove(TargetDiamond.transform.position, 0.5f).SetEase(Ease.Flash);
            StartDiamond.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.Flash).OnComplete(() =>
            {
                Destroy(StartDiamond);
                TargetDiamond.SetActive(true);
            });
        });
    }

    private void ShowDiamondEffect()
    {
        Instantiate(DiamondEffect, DiamondIcon.transform);
    }

    /// <summary>
    /// Only the fruit and drink themes swap the background; any other theme keeps the sprite
    /// already set on Bg.
    /// </summary>
    private void _updateBg()
    {
        switch (ThemeManager.Instance.MyTheme)
        {
            case GameType.Theme.FruitTheme:
                Bg.sprite = FuritSprite;
                break;
            case GameType.Theme.DrinkTheme:
                Bg.sprite = DrinkSprite;
                break;
        }
    }
}
