/*
 * Drives the theme challenge screen. It shows a paged carousel of three cards built from theme
 * values 1 to 3, the previous, current and next gate numbers, the stamina counter with its refill
 * timer, and a daily task whose diamond prize is claimed through a rewarded video. The centered
 * page sets the shared ThemeManager.Instance.MyTheme, and every refresh reads that value: level
 * info, tips, task buttons and background. Start builds the UI in a fixed order, and
 * OnEnable/OnDisable attach and detach the handlers for stamina changes, ad reward events and
 * carousel centering. Starting a level spends one stamina and loads the theme's scene, but only
 * after checks on stamina, lock state, the main-mode level and gun strength.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ThemeLevelDialogController : MonoBehaviour
{
    public GameObject DiamondLevelIcon;
    public GameObject NextDiamondLevelIcon;
    public Text PowerText;
    public Text PowerTipsText;

    public Button BlackButton;
    public Button StartButton;
    public Button AddPowerButton;

    public Text NowLevelText;
    public Text NextLevelText;
    public Text LastLevelText;
    public Text NameText;//枪械名字

    public UICenterOnChild uICenterOnChild;//滚动组件

    public GameObject ItemGameObject;
    public GameObject Content;

    public GameObject Tips;//提示主体
    public Text TipsText;//东西

    public Button LeftButton;
    public Button RightButton;

    public Text TaskDsc;
    public Text TaskAward;
    public Button GetAwardButton;
    public Button OverGetButton;
    public Button UnOpenButton;
    public Button AwaitGetAwardButton;
    public Button TomorrowButton;

    public GameObject ThemeLevelTipsDialog;
    public Image Bg;
    public Sprite FuritSprite;
    public Sprite DrinkSprite;
    public Sprite DefultSprite;

    public GameObject ThemeRecommendDialog;

    public GameObject AddPowerDialog;

    private Task<RewardVideoAd> _loadTask;
    /// <summary>
    /// Guards the reward claim so only one video is pending at a time. It is cleared in
    /// _clickGetAwardButton and set back by the video callback, by _getAward or by the verify
    /// handler.
    /// </summary>
    private bool _canClick = true;

    /// <summary>
    /// Reward-verify events are matched against this code; events for other codes grant nothing
    /// here.
    /// </summary>
    private string _videoCode = "THEME_TASK_REWARD_VIDEO_ID";

    private GameType.Theme taskTheme; //领取奖励 缓存 防止在看广告时改变

    private void Awake()
    {
        DiamondAwardManager.Instance.UpdateAwardTime();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The flag is only set to true below, so the very first open never shows the tomorrow
        // button. After that, the button appears while the drink theme is locked, and tapping it
        // moves the carousel to page 1 (theme value 2).
        if (StorageManager.Instance.storage.themeLevelData[GameType.Theme.DrinkTheme].IsLock && StorageManager.Instance.storage.ShowTomorrowUnlockButton)
        {
            TomorrowButton.gameObject.SetActive(true);
            TomorrowButton.onClick.AddListener(() =>
            {
                uICenterOnChild.SetCurrentPageIndex(1);
                _updateTheme();
            });
        }

        if (!StorageManager.Instance.storage.ShowTomorrowUnlockButton)
        {
            StorageManager.Instance.storage.ShowTomorrowUnlockButton = true;
        }
        //体力值
        _updatePowerTipsText();
        _updatePowerText();
        _initGunInfo();

        // Order matters here: _initItem creates the carousel cards, then _init prepares and draws
        // level info before _updateView reads MyTheme.
        _initButton();
        _initItem();
        _init();

        _updateView();
    }

    private void OnEnable()
    {
        // These subscriptions are removed in OnDisable, so hiding this object (as when the
        // recommend dialog opens) stops stamina, ad and carousel callbacks until it is enabled
        // again.
        EarningsManager.Instance.ThemePowerTimeChange += _updatePowerTipsText;
        EarningsManager.Instance.ThemePowerAdd += _updatePowerText;

        BUAdManager.Instance.OnRewardVerify += _getTaskPrizeReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;

        uICenterOnChild.OnCenter += _updateTheme;

    }

    private void OnDisable()
    {
        EarningsManager.Instance.ThemePowerTimeChange -= _updatePowerTipsText;
        EarningsManager.Instance.ThemePowerAdd -= _updatePowerText;
        uICenterOnChild.OnCenter -= _updateTheme;

        BUAdManager.Instance.OnRewardVerify -= _getTaskPrizeReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _updateTheme()
    {
        GameType.Theme theme = (GameType.Theme)(uICenterOnChild.GetCurrentPageIndex() + 1);//从1开始 因为0是unnknown
        // Only a real page change triggers a refresh. Page index 0 gives theme value 1 and index 2
        // gives value 3. End shows a fixed level strip through UnknownLevel instead of stored
        // progress.
        if (ThemeManager.Instance.MyTheme != theme)
        {
            ThemeManager.Instance.MyTheme = theme;
            if (theme == GameType.Theme.End)
            {
                //设置下一关为钻石且为1
                UnknownLevel();
            }
            else
            {
                InitLevleInfo();
            }
            Debug.Log("切换场景=" + theme);
            _updateView();
        }
    }

    private void _updateView()
    {
        _updateTips();
        _updateTask();
        _updateBg();
    }

    private void _updateBg()
    {
        // The End page gets the default sprite tinted dark grey, while fruit and drink use white
        // so their sprites show unchanged.
        switch (ThemeManager.Instance.MyTheme)
        {
            case GameType.Theme.FruitTheme:
                Bg.sprite = FuritSprite;
                Bg.color = new Color(1, 1, 1, 1f);
                break;
            case GameType.Theme.DrinkTheme:
                Bg.sprite = DrinkSprite;
                Bg.color = new Color(1, 1, 1, 1f);
                break;
            case GameType.Theme.End:
                Bg.sprite = DefultSprite;
                Bg.color = new Color(0.2f, 0.2f, 0.2f, 255);
                break;
            default:
                break;
        }
    }

    private void _updateTask()
    {
        if (ThemeManager.Instance.MyTheme != GameType.Theme.End) //当不是任务界面时
        {
            // Locked themes and End both show the not-open state. An unlocked theme finds its task
            // through the theme's TaskKey in ThemeManager.TaskData.
            if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].IsLock)//是否解锁
            {
                _setUnOpenTask();
            }
            else
            {
                TaskData data = ThemeManager.Instance.TaskData[ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].TaskKey];
                _setTaskView(data);
            }

        }
        else
        {
            _setUnOpenTask();
        }
    }

    private void _setTaskView(TaskData data)
    {
        // A negative times value marks a task whose prize was already taken (see the branch
        // below), so it is shown as needTimes. Example: times -1 and needTimes 5 read 5/5.
        float currentTimes = data.times >= 0 ? data.times : data.needTimes;
        TaskAward.gameObject.SetActive(true);
        TaskAward.text = "即可领取+" + data.prizeNum;
        // The task is in one of three states, each showing exactly one of the four task buttons:
        // claimable with a green counter, already claimed when times is below zero, or in progress
        // with the current count in red. Example: times 2 and needTimes 5 show a red 2 followed by
        // /5.
        if (data.canReceivePrize) //可领取
        {
            GetAwardButton.gameObject.SetActive(true);
            UnOpenButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(false);
            AwaitGetAwardButton.gameObject.SetActive(false);
            TaskDsc.text = data.taskDesc + "<color=#1EFF00>(" + currentTimes + "/" + data.needTimes + ")</color>";
        }
        else
        {
            if (!data.canReceivePrize && data.times < 0)
            {
                GetAwardButton.gameObject.SetActive(false);
                UnOpenButton.gameObject.SetActive(false);
                OverGetButton.gameObject.SetActive(true);
                AwaitGetAwardButton.gameObject.SetActive(false);
                TaskDsc.text = data.taskDesc + "(" + currentTimes + "/" + data.needTimes + ")";
            }
            else
            {
                GetAwardButton.gameObject.SetActive(false);
                UnOpenButton.gameObject.SetActive(false);
                OverGetButton.gameObject.SetActive(false);
                AwaitGetAwardButton.gameObject.SetActive(true);
                TaskDsc.text = $"{data.taskDesc}(<color=#FF002E>{currentTimes}</color>/{data.needTimes})";
            }
        }
    }
    private void _setUnOpenTask()
    {
        // Hides the prize text and leaves only the not-open button, whose tap shows a tip that
        // depends on whether the page is End.
        TaskAward.gameObject.SetActive(false);
        TaskDsc.text = "未开启挑战模式";
        GetAwardButton.gameObject.SetActive(false);
        UnOpenButton.gameObject.SetActive(true);
        OverGetButton.gameObject.SetActive(false);
        AwaitGetAwardButton.gameObject.SetActive(false);
    }

    private void _initItem()
    {
        // Exactly three cards are created by casting 1 to 3 to themes. Value 0 is skipped,
        // matching the +1 offset in _updateTheme, so card order lines up with page index.
        for (int i = 1; i <= 3; i++)
        {
            GameObject go = Instantiate(ItemGameObject, Content.transform);
            ThemeLevelItemController item = go.GetComponent<ThemeLevelItemController>();
            item.Init((GameType.Theme)i);
        }
    }

    private void _init()
    {
        // Any return value is not used here; the call runs before InitLevleInfo draws gate numbers
        // for the current MyTheme.
        ThemeManager.Instance.GetLevelIndex();
        InitLevleInfo();
    }

    private void _updatePowerTipsText()
    {
        // At or above the configured maximum, the text reports that stamina is full. Otherwise it
        // shows the remaining time formatted from themePowerTime, followed by the recovery text.
        PowerTipsText.text = StorageManager.Instance.storage.themePower >= (int)GameConst.Instance.GetPhysicalStrength["max"] ? "体力值已满" : EarningsManager.Instance.ChangeTimeToShow(StorageManager.Instance.storage.themePowerTime) + "恢复一点体力";
    }

    /// <summary>
    /// Handler for ThemePowerAdd. It also redraws the timer text, because reaching the cap changes
    /// what that text shows.
    /// </summary>
    private void _updatePowerText()
    {
        PowerText.text = StorageManager.Instance.storage.themePower.ToString();
        _updatePowerTipsText();
    }

    private void _initButton()
    {
        BlackButton.onClick.AddListener(_clickBlackButton);
        StartButton.onClick.AddListener(_clickStartButton);
        AddPowerButton.onClick.AddListener(_clickAddPowerButton);
        AwaitGetAwardButton.onClick.AddListener(_clickAwaitGetAwardButton);
        OverGetButton.onClick.AddListener(_clickOverGetButton); //领取奖励按钮
        UnOpenButton.onClick.AddListener(_clickUnOpenButton);//未开启按钮
        GetAwardButton.onClick.AddListener(_clickGetAwardButton);
        // The arrow buttons only move the carousel; theme state changes through _updateTheme,
        // which is subscribed to OnCenter.
        LeftButton.onClick.AddListener(() =>
        {
            uICenterOnChild.ToLeft();
        });
        RightButton.onClick.AddListener(() =>
        {
            uICenterOnChild.ToRight();
        });
    }

    private void _clickBlackButton()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "close");
        AnalysisManager.Instance.TriggerCustomEvent("challenge_daily_mission", analysis);
        Destroy(this.gameObject);
        Game2dController.Instance.CloseThemeTutorial();
    }

    private void _clickGetAwardButton()
    {
        if (!_canClick)
        {
            return;
        }
        // Captured after the guard, so a blocked click leaves the theme of the pending claim.
        taskTheme = ThemeManager.Instance.MyTheme;
        _canClick = false;
        // Either this callback or the verify handler runs _getAward, and each path re-enables
        // clicks afterwards.
        GameConst.Instance.sdkManager.showRewardVideo("theme_challenge_receive", () =>
        {
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _getAward();
            _canClick = true;
        });
    }
    private void _getAward()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", ThemeManager.Instance.themeData[taskTheme].TaskKey);
        AnalysisManager.Instance.TriggerCustomEvent("challenge_daily_mission", analysis);
        // The prize amount is read before GetTaskPrize, so the diamonds added and the reward tip
        // use the pre-claim data, while the view is redrawn from the task that call returns.
        TaskData data = ThemeManager.Instance.TaskData[ThemeManager.Instance.themeData[taskTheme].TaskKey];
        AudioManager.Instance.PlayEffect(AudioName.get_reward);
        Game2dController.Instance.AddDiamond(data.prizeNum);
        TaskData newData = ThemeManager.Instance.GetTaskPrize(data.type);
        _setTaskView(newData);
        GloablCanvasManager.Instance.RewardTips(data.prizeNum, EarnDialogController.EarnType.DIAMOND, null, true);
        _canClick = true;
    }
    private void _getTaskPrizeReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardNam)
    {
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
        // Reset whatever the event's code, so a verify event for another video also unblocks the
        // claim button.
        _canClick = true;
    }

    private void _clickUnOpenButton()
    {

        if (ThemeManager.Instance.MyTheme == GameType.Theme.End)
        {
            GloablCanvasManager.Instance.ShowTips("择日开启该主题");
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("明天开启该主题挑战任务");
        }
    }

    private void _clickOverGetButton()
    {
        GloablCanvasManager.Instance.ShowTips($"挑战奖励已领取，明天再来");
    }
    private void _clickAwaitGetAwardButton()
    {
        GloablCanvasManager.Instance.ShowTips($"挑战完成后可领取钻石奖励");
    }

    private void _updateTips()
    {
        switch (ThemeManager.Instance.MyTheme)
        {
            case GameType.Theme.FruitTheme:
                Tips.SetActive(false);
                break;
            case GameType.Theme.DrinkTheme:
                if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].IsLock)
                {
                    Tips.SetActive(true);
                    TipsText.text = "明日解锁神秘主题";
                }
                else
                {
                    Tips.SetActive(false);
                }
                break;
            case GameType.Theme.End:
                Tips.SetActive(true);
                TipsText.text = "敬请期待~";
                break;
        }
    }

    private void _clickStartButton()
    {
        // Checks run in this order, and each failure returns before any stamina is spent: no
        // stamina (which also opens the add-power dialog), End page, locked theme, gate 1 below
        // the main-mode unlock level, then gun strength.
        if (StorageManager.Instance.storage.themePower <= 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            Instantiate(AddPowerDialog, transform.parent);
            return;
        }

        if (ThemeManager.Instance.MyTheme == GameType.Theme.End)
        {
            GloablCanvasManager.Instance.ShowTips("敬请期待！");
            return;
        }

        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].IsLock)
        {
            GloablCanvasManager.Instance.ShowTips("未解锁");
            return;
        }

        // The main-mode requirement applies only at gate 1. Example: with UnlockLevel 10 and a
        // stored gateLevel of 7, gate 1 is blocked with a tip naming 10.
        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel == 1 && StorageManager.Instance.storage.gateLevel < ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].UnlockLevel)
        {
            GloablCanvasManager.Instance.ShowTips($"闯关模式达到{ ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].UnlockLevel }关才能挑战");
            return;
        }

        // If the current gate's recommended level exceeds the selected gun level by at least
        // OffestLevel and trial uses remain, the recommend dialog opens. This dialog is then
        // hidden rather than destroyed and handed to that dialog's Init. Example: recommend 12,
        // gun 8 and offset 3 give 4 ≥ 3. With no trials left, the level starts anyway.
        if (ConfigManager.Instance.GetThemeGameLevel(StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel, ThemeManager.Instance.MyTheme).RecommendLevel - InfoManager.Instance.currentSelectGunLevel >= GameConst.Instance.OffestLevel)
        {
            if (StorageManager.Instance.storage.TryOutGunCount < GameConst.Instance.TryOutGunCount)
            {
                GameObject go = Instantiate(ThemeRecommendDialog, transform.parent);
                ThemeRecommendDialogController ctrl = go.GetComponent<ThemeRecommendDialogController>();
                ctrl.Init(gameObject);
                gameObject.SetActive(false);
                return;
            }
        }

        // Stamina is spent only after every check passes, and the scene load's completion is
        // handed to the global canvas manager.
        StorageManager.Instance.storage.themePower--;
        SceneManager.LoadSceneAsync(ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].SceneName).completed += GloablCanvasManager.Instance.LoadCompleted;
        AudioManager.Instance.StopBgm();
    }

    private void _clickAddPowerButton()
    {
        // With an add amount of zero, the add-power button does nothing.
        if (GameConst.Instance.PowerAddCout != 0)
        {
            Instantiate(AddPowerDialog, transform.parent);
        }
    }

    private void UnknownLevel()
    {
        // Used for the End page: the previous slot is hidden and the current and next slots read 1
        // and 2.
        NextLevelText.gameObject.transform.parent.gameObject.SetActive(true);
        LastLevelText.gameObject.transform.parent.gameObject.SetActive(false);
        NowLevelText.text = 1.ToString();
        NextLevelText.text = 2.ToString();
        NextDiamondLevelIcon.SetActive(true);

    }

    /// <summary>
    /// Draws the current gate with its diamond mark from IsDiamdiond, and shows the previous and
    /// next slots according to position. At gate 1 the previous slot is hidden; at the last gate
    /// (equal to the config count) the next slot is hidden; otherwise both show. Example: with 20
    /// gates and gate 5, the strip reads 4, 5 and 6.
    /// </summary>
    private void InitLevleInfo()
    {
        // Both slots are re-enabled first, because UnknownLevel or an earlier call may have hidden
        // one of them.
        NextLevelText.gameObject.transform.parent.gameObject.SetActive(true);
        LastLevelText.gameObject.transform.parent.gameObject.SetActive(true);
        NowLevelText.text = StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel.ToString();
        DiamondLevelIcon.SetActive(ThemeManager.Instance.IsDiamdiond(StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel));
        var count = ConfigManager.Instance.themeGameLevelConfig[ThemeManager.Instance.MyTheme].Count;
        var nextLevel = StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel + 1;
        if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel == 1)
        {
            LastLevelText.gameObject.transform.parent.gameObject.SetActive(false);
            NextLevelText.text = (nextLevel).ToString();
            NextDiamondLevelIcon.SetActive(ThemeManager.Instance.IsDiamdiond(nextLevel));
        }
        else if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel == ConfigManager.Instance.themeGameLevelConfig[ThemeManager.Instance.MyTheme].Count)
        {
            LastLevelText.text = (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel - 1).ToString();
            NextLevelText.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            NextLevelText.text = (nextLevel).ToString();
            LastLevelText.text = (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].GateLevel - 1).ToString();
            NextDiamondLevelIcon.SetActive(ThemeManager.Instance.IsDiamdiond(nextLevel));
        }
    }

    private void _initGunInfo()
    {
        // The config lookup's result is not kept; the name text is built from the shown gun's
        // level and SkinManager's display name.
        ConfigManager.Instance.GetGunInfomationConfig(StorageManager.Instance.storage.showGunData.level);
        NameText.text = $"当前枪械:LV.{StorageManager.Instance.storage.showGunData.level} {SkinManager.Instance.GetShowName(StorageManager.Instance.storage.showGunData.level)}";
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
        if (code.Equals(_videoCode))
        {
            // 关闭，靠ad编号来区分是哪一个ad
        }
    }

    private void OnDestroy()
    {
        // When the dialog goes away on End or on a locked theme, MyTheme falls back to FruitTheme;
        // an unlocked, non-End choice is kept.
        if (ThemeManager.Instance.MyTheme == GameType.Theme.End)
        {
            ThemeManager.Instance.MyTheme = GameType.Theme.FruitTheme;
        }
        else if (StorageManager.Instance.storage.themeLevelData[ThemeManager.Instance.MyTheme].IsLock)
        {
            ThemeManager.Instance.MyTheme = GameType.Theme.FruitTheme;
        }
    }
}
