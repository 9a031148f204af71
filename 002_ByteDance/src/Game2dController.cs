/*
 * Runs the main hub scene of a merge game: a row of gun slots built from ItemCount and the saved
 * lock count, a fast-buy button, a showcase gun, currency labels and many dialog prefabs opened as
 * children of this object. Awake stores the singleton and decides the theme, air-drop and one-shot
 * dialogs. OnEnable subscribes to earnings, air-drop and skin events, and OnDisable removes them.
 * Start builds the slots, loads the saved guns into them and wires the buttons. Most state lives
 * in StorageManager.Instance.storage, whose gunData rows are indexed by slot parentId, and in
 * TutorialStepManager flags that let each tip or dialog appear once. Update runs timers that raise
 * tutorial hints, a merge-hint finger and, at low levels, free boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GARRIVAN;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Game2dController : MonoBehaviour
{
    #region 登录相关

    [FormerlySerializedAs("SkipDialog")] public GameObject SkipDialog;
    [FormerlySerializedAs("SkipRewardDialog")] public GameObject SkipRewardDialog;
    [FormerlySerializedAs("SignInButton")] public Button SignInButton;
    [FormerlySerializedAs("SignInDialog")] public GameObject SignInDialog;
    [FormerlySerializedAs("SignInRedPoint")] public GameObject SignInRedPoint;
    [FormerlySerializedAs("TaskButton")] public Button TaskButton;
    [FormerlySerializedAs("TaskDialog")] public GameObject TaskDialog;
    [FormerlySerializedAs("TaskRedPoint")] public GameObject TaskRedPoint;
    [FormerlySerializedAs("ThemeButton")] public Button ThemeButton;
    [FormerlySerializedAs("ThemeLockButton")] public Button ThemeLockButton;
    [FormerlySerializedAs("ThemeLevelDialog")] public GameObject ThemeLevelDialog;
    [FormerlySerializedAs("ThemeTutorial")] public GameObject ThemeTutorial;
    [FormerlySerializedAs("SkinRateText")] public Text SkinRateText;

    #endregion

    #region 右上角信息

    // 金币
    [FormerlySerializedAs("Goldtext")] public Text Goldtext;
    [FormerlySerializedAs("GoldIcon")] public Image GoldIcon;
    [FormerlySerializedAs("GoldEffectPoint")] public GameObject GoldEffectPoint;

    // 钻石
    [FormerlySerializedAs("DiamondText")] public Text DiamondText;
    [FormerlySerializedAs("DiamondIcon")] public Image DiamondIcon;

    // 换枪
    [FormerlySerializedAs("ChangeGunButton")] public Button ChangeGunButton;
    [FormerlySerializedAs("ChangeGunDialog")] public GameObject ChangeGunDialog;

    // 新手奖励
    [FormerlySerializedAs("NovicesRewardTipDialog")] public GameObject NovicesRewardTipDialog;
    [FormerlySerializedAs("NovicesRewardButton")] public Button NovicesRewardButton;
    [FormerlySerializedAs("NovicesRewardTips")] public GameObject NovicesRewardTips;
    [FormerlySerializedAs("NovicesRewardTipsText")] public Text NovicesRewardTipsText;
    [FormerlySerializedAs("NovicesRewardTipsGunPoint")] public GameObject NovicesRewardTipsGunPoint;
    [FormerlySerializedAs("NovicesRewardRedPiont")] public GameObject NovicesRewardRedPiont;
    [FormerlySerializedAs("NovicesRewardRedPiont1")] public GameObject NovicesRewardRedPiont1;
    [FormerlySerializedAs("NovicesRewardDialog")] public GameObject NovicesRewardDialog;

    // 抽奖
    [FormerlySerializedAs("DialButton")] public Button DialButton;
    [FormerlySerializedAs("DialDialog")] public GameObject DialDialog;

    #endregion

    #region 按钮相关

    [FormerlySerializedAs("BuyButton")] public Button BuyButton;
    [FormerlySerializedAs("UnlockButton")] public Button UnlockButton;
    [FormerlySerializedAs("ExitButton")] public Button ExitButton;
    [FormerlySerializedAs("SellButton")] public Button SellButton;
    [FormerlySerializedAs("ShopButton")] public Button ShopButton;
    [FormerlySerializedAs("FastBuyButton")] public Button FastBuyButton;
    [FormerlySerializedAs("GetDiamondButton")] public Button GetDiamondButton;
    [FormerlySerializedAs("GetDiamondDialog")] public GameObject GetDiamondDialog;

    // 挂机收益加倍
    [FormerlySerializedAs("EarningsText")] public Text EarningsText;
    [FormerlySerializedAs("SpeedUpTimeText")] public Text SpeedUpTimeText;
    [FormerlySerializedAs("SpeedUpButton")] public Button SpeedUpButton;
    [FormerlySerializedAs("GetGoldDialog")] public GameObject GetGoldDialog;

    #endregion

    #region 枪支相关

    // 训练模式按钮
    [FormerlySerializedAs("TrainModleBtn")] public Button TrainModleBtn;
    [FormerlySerializedAs("WorkShopFinger")] public GameObject WorkShopFinger;

    // 闯关模式按钮
    [FormerlySerializedAs("WorkshopModleBtn")] public Button WorkshopModleBtn;
    [FormerlySerializedAs("GateLevelText")] public Text GateLevelText;
    [FormerlySerializedAs("WorkshopAvailableGameObject")] public GameObject WorkshopAvailableGameObject;
    [FormerlySerializedAs("WorkshopLockGameObject")] public GameObject WorkshopLockGameObject;
    [FormerlySerializedAs("WorkshopLockText")] public Text WorkshopLockText;

    // 所有的枪支展台数量
    [FormerlySerializedAs("ItemCount")] public int ItemCount;

    // 解锁的展台数量
    [FormerlySerializedAs("LockCount")] public int LockCount;
    /// <summary>
    /// _initPoint instantiates this slot prefab ItemCount times under ContentOj and takes the
    /// number of locked slots from storage.lockCount.
    /// </summary>
    [FormerlySerializedAs("PointPrefab")] public GameObject PointPrefab;
    [FormerlySerializedAs("ContentOj")] public GameObject ContentOj;
    [FormerlySerializedAs("ShopPrefab")] public GameObject ShopPrefab;
    [FormerlySerializedAs("TipDialog")] public GameObject TipDialog;
    /// <summary>
    /// The offline-earnings dialog currently open, kept so that a new one replaces it rather than
    /// stacking on top.
    /// </summary>
    private GameObject _tipDialog;

    [FormerlySerializedAs("SpeedUpDialog")] public GameObject SpeedUpDialog;
    [FormerlySerializedAs("UnlockDialog")] public GameObject UnlockDialog;

    [FormerlySerializedAs("showAreaController")] public ShowGunAreaController showAreaController;

    /// <summary>
    /// Slot controllers in creation order. _initPoint gives slot i the parentId i, so saved gunData
    /// parentIds and the ids passed by AddGold events index straight into this list.
    /// </summary>
    private List<ItemController> _pointList = new List<ItemController>();

    // 按角色分配枪
    [FormerlySerializedAs("LevelDialog")] public GameObject LevelDialog;

    // 新手引导
    [FormerlySerializedAs("Tutorial")] public GameObject Tutorial;

    // 关于界面
    [FormerlySerializedAs("AboutWebView")] public GameObject AboutWebView;

    #endregion

    #region 挂机加速特效

    [FormerlySerializedAs("SpeedUpEffect")] public GameObject SpeedUpEffect;
    [FormerlySerializedAs("SpeedUpGoldEffect")] public GameObject SpeedUpGoldEffect;
    [FormerlySerializedAs("SellEffect")] public GameObject SellEffect;
    [FormerlySerializedAs("ChangeGunEffect")] public GameObject ChangeGunEffect;

    #endregion

    #region 设置界面

    /// <summary>
    /// 设置
    /// </summary>
    [FormerlySerializedAs("SetBtn")] public Button SetBtn;

    [FormerlySerializedAs("SettingDialog")] public GameObject SettingDialog;
    [FormerlySerializedAs("NoticeDialog")] public GameObject NoticeDialog;

    #endregion

    /// <summary>
    /// Set in Awake. Delayed callbacks such as the one in OpenThemeTutorial test it before use,
    /// because the controller can be gone by then.
    /// </summary>
    private static Game2dController _instance;
    private ShowGunController _showGunController;

    public static Game2dController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Filled in Start from the object tagged GunPoint, so it is null until Start has run.
    /// </summary>
    public ShowGunController showGunController
    {
        get { return _showGunController; }
    }

    /// <summary>
    /// Returns the list itself, not a copy, so callers see and share the live slots in parentId
    /// order.
    /// </summary>
    public List<ItemController> PointList
    {
        get { return _pointList; }
    }

    #region 完成成就

    [FormerlySerializedAs("FirstNoGoldTips")] public GameObject FirstNoGoldTips;
    [FormerlySerializedAs("FirstGetGoldTips")] public GameObject FirstGetGoldTips;
    [FormerlySerializedAs("FirstOverLevelTips")] public GameObject FirstOverLevelTips;

    #endregion

    #region 红点相关

    [FormerlySerializedAs("ShopRedPoint")] public GameObject ShopRedPoint;
    [FormerlySerializedAs("GiftBagRedPoint")] public GameObject GiftBagRedPoint;
    [FormerlySerializedAs("SpeedUpRedPoint")] public GameObject SpeedUpRedPoint;
    [FormerlySerializedAs("DialRedPoint")] public GameObject DialRedPoint;

    #endregion

    #region 教学引导

    /// <summary>
    /// Seconds since each hint was last dismissed. Update grows them while the hint is hidden, and
    /// the matching Close method resets them to 0.
    /// </summary>
    private float _clickRecruitModelInterval = 0;
    private float _clickTrainModelInterval = 0;
    private float _clickThemeInterval = 0;
    private float _clickBuyInterval = 0;

    // 制造枪支间隔
    private float _compoundInterval = 0;
    [FormerlySerializedAs("RecruitModelTutorial")] public GameObject RecruitModelTutorial;
    [FormerlySerializedAs("TrainModelTutorial")] public GameObject TrainModelTutorial;
    [FormerlySerializedAs("BuyTutorial")] public GameObject BuyTutorial;
    [FormerlySerializedAs("airDropController")] public AirDropController airDropController;

    /// <summary>
    /// The merge counter counts up to 5 seconds in Update. It is parked at 6 once the finger is
    /// shown and goes back to 0 when DestoryFinger removes the finger or when a caller uses this
    /// setter.
    /// </summary>
    public float compoundInterval
    {
        get { return _compoundInterval; }
        set { _compoundInterval = value; }
    }

    #endregion

    #region 钻石金币飘包物体

    [FormerlySerializedAs("CollectGoldEffect")] public GameObject CollectGoldEffect;
    [FormerlySerializedAs("CollectDiamondEffect")] public GameObject CollectDiamondEffect;
    [FormerlySerializedAs("AirDropAlarm")] public GameObject AirDropAlarm;

    #endregion

    private void Awake()
    {
        // Stored first, so anything created below can already reach Instance.
        _instance = this;
        _preWarmGunAssets();
        ShowTaskCompeleteDialog();

        // The air-drop entry is visible only while boxes or guns are waiting.
        if (AirDropManager.Instance.boxCount > 0 || AirDropManager.Instance.gunCount > 0)
        {
            airDropController.gameObject.SetActive(true);
        }
        else
        {
            airDropController.gameObject.SetActive(false);
        }

        // The flag is cleared before the dialog is created, so the dialog appears once each time
        // the flag is raised.
        if (TutorialStepManager.Instance.showThemeTipsDialog)
        {
            TutorialStepManager.Instance.showThemeTipsDialog = false;
            Instantiate(ThemeTipsDialog, transform);
        }


        // The fruit theme counts as unlocked once its own gate level is past 1 or the main gate
        // level reaches its UnlockLevel. Update uses the same test to start the theme hint timer.
        if (StorageManager.Instance.storage.themeLevelData[GameType.Theme.FruitTheme].GateLevel > 1 ||
            StorageManager.Instance.storage.gateLevel >= ThemeManager.Instance.themeData[GameType.Theme.FruitTheme].UnlockLevel)
        {
            ThemeLockButton.gameObject.SetActive(false);
        }
        else
        {
            // While the theme is locked, the real button is hidden and the lock button shows the
            // unlock level and a tip on click.
            ThemeButton.gameObject.SetActive(false);
            ThemeLockButton.gameObject.GetComponentInChildren<Text>().text = "" + ThemeManager.Instance.themeData[GameType.Theme.FruitTheme].UnlockLevel + "关解锁";

            ThemeLockButton.onClick.AddListener(() =>
            {
                GloablCanvasManager.
                    Instance.
                    ShowTips("闯关模式达到" +
                             ThemeManager.
                                 Instance.
                                 themeData[GameType.Theme.FruitTheme].UnlockLevel +
                             "关开启");
            });
        }

        ShowNovicesRewardTipDialog();
        // Removes a direct child named UnlockBtn if the prefab carries one; transform.Find returns
        // null otherwise.
        var button = transform.Find("UnlockBtn");
        if (button != null)
        {
            Destroy(button.gameObject);
        }
        
        DiamondAwardManager.Instance.UpdateAwardTime();
    }

    /// <summary>
    /// Handler for AirDropManager.AirDrop. With boxes pending, an alarm banner slides in from 20
    /// units to the left over 0.7 s, holds for 2 s and slides back out. Only then is the air-drop
    /// entry shown and the banner destroyed, while the counts are refreshed at once. With no boxes,
    /// the entry is hidden.
    /// </summary>
    public void OnAirDrop()
    {
        if (AirDropManager.Instance.boxCount > 0)
        {
            var alarm = Instantiate(AirDropAlarm, airDropController.gameObject.transform.parent);
            var shownPos = alarm.transform.position;
            var hiddenPos = new Vector3(alarm.transform.position.x - 20, alarm.transform.position.y, alarm.transform.position.z);
            alarm.transform.position = hiddenPos;
            Sequence seq = DOTween.Sequence();
            seq.Append(alarm.transform.DOMove(shownPos, 0.7f).SetEase(Ease.OutBack))
                .AppendInterval(2f).Append(alarm.transform.DOMove(hiddenPos, 0.7f).SetEase(Ease.InBack)).OnComplete(() =>
                {
                    airDropController.gameObject.SetActive(true);
                    Destroy(alarm);
                    seq.Kill();
                });
            airDropController.InitCount();
        }
        else
        {
            airDropController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates the first gun's show model at z -10000, far from the camera, and destroys it
    /// after 5 seconds, so the resource is loaded before the player first needs it.
    /// </summary>
    private void _preWarmGunAssets()
    {
        // 预加载第一把枪
        GameObject go = Instantiate(ResourceManager.Instance.LoadResource("WeaponShow/Mauser"),
            new Vector3(0, 0, -10000), default(Quaternion));
        Destroy(go, 5);
    }

    private void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable. Without that pairing, the
        // singleton managers would keep a handler on this controller after the scene unloads.
        EarningsManager.Instance.AddGold += _showEarningAni;
        EarningsManager.Instance.SpeedUp += _updateSpeedTimeText;
        EarningsManager.Instance.SpeedUpOver += _speedUpOver;
        AirDropManager.Instance.AirDrop += OnAirDrop;
        SkinManager.Instance.SkinUpdate += UpdateSkinItem;

        // The hint delays are whole seconds, read from the buy, level and train entries of the
        // time-control JSON and used by Update.
        JObject timeCtrl = GameConst.Instance.GetTimeCtrl;
        _buyTime = (int)timeCtrl["buy"];
        _levelTime = (int)timeCtrl["level"];
        _trainTime = (int)timeCtrl["train"];

        // Runs once the loading image is dismissed. The about page shows while InfoManager's
        // DispalyAbout flag is false, and the flag is then set, so later entries hide the page.
        GloablCanvasManager.Instance.DismissLoadingImage(() =>
        {
            if (!InfoManager.Instance.DispalyAbout)
            {
                AboutWebView.SetActive(true);
                InfoManager.Instance.DispalyAbout = true;
            }
            else
            {
                AboutWebView.SetActive(false);
            }
        });
        if (UpdateManager.Instance.CheckUpdateStatus(false))
        {
            OpenNoticeDailog();
        }
    }

    /// <summary>
    /// Handler for SpeedUpOver. It stops the effects, kills the looping pulse from
    /// _setupGoldScaleAni by its targets, and resets the text scale, since the kill can stop the
    /// pulse at up to 1.2.
    /// </summary>
    private void _speedUpOver()
    {
        UpdateAllEarnings();
        ShowSpeedTimeText(false);
        SpeedUpEffect.SetActive(false);
        SpeedUpGoldEffect.SetActive(false);
        DOTween.Kill(Goldtext);
        DOTween.Kill(GoldIcon);
        Goldtext.transform.localScale = new Vector3(1, 1, 1);
    }

    public void ShowSpeedTimeText(bool show)
    {
        // Toggles the text's parent object, so the timer text hides along with whatever surrounds
        // it.
        SpeedUpTimeText.gameObject.transform.parent.gameObject.SetActive(show);
    }

    private void OnDisable()
    {
        EarningsManager.Instance.AddGold -= _showEarningAni;
        EarningsManager.Instance.SpeedUp -= _updateSpeedTimeText;
        EarningsManager.Instance.SpeedUpOver -= _speedUpOver;
        AirDropManager.Instance.AirDrop -= OnAirDrop;
        SkinManager.Instance.SkinUpdate -= UpdateSkinItem;
    }

    /// <summary>
    /// Handler for AddGold with a slot index. Ids past the last slot are ignored. AddGold() with no
    /// amount only redraws the gold label from the stored total.
    /// </summary>
    private void _showEarningAni(int id)
    {
        if (id > _pointList.Count - 1)
        {
            return;
        }

        _pointList[id].PlayAddGoldAni();
        AddGold();
    }

    private void Start()
    {
        GameConst.Instance.sdkManager.hidebanner();

        OpenSkipRewardDialog();
        OpenSkipDialog();
        if (TutorialStepManager.Instance.showHelpDialog &&
            GameConst.Instance.TutorialDialogCtrl == 1)
        {
            TutorialStepManager.Instance.showHelpDialog = false;
            _openHelpDialog();
        }

        // Novice rewards run over day counts 0 to 6. The button shows on every earlier day, and on
        // the last day only while canNotSignInNovices is false.
        if (StorageManager.Instance.storage.novicesRewardDayCount <= 6)
        {
            if (StorageManager.Instance.storage.novicesRewardDayCount != 6)
            {
                NovicesRewardButton.gameObject.SetActive(true);
            }
            else if (!StorageManager.Instance.storage.canNotSignInNovices)
            {
                NovicesRewardButton.gameObject.SetActive(true);
            }
        }

        // Reports guide step 6 when the buy step is reached right after leaving the workshop
        // scene.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.buyGun &&
            TutorialStepManager.Instance.lastSceneName == "WorkshopScene")
        {
            GameConst.Instance.sdkManager.reportUserGuide(6);
        }

        UpdateNovicesRewardTips();
        AudioManager.Instance.PlayBgm(AudioName.bgm, true);
        // Order matters here. _initPoint must build the slots before _initData indexes them by
        // parentId, and _showGunController must be found before _initData calls UpdateShowItem,
        // which uses it.
        _showGunController = GameObject.FindGameObjectWithTag("GunPoint").GetComponent<ShowGunController>();
        _initPoint();
        _initData();
        _showTutorial();
        _showOfflineEarningDialog();
        _autoShowThemeDialog();

        _initButton();
        UpdateAllEarnings();
        TrainModleBtn.onClick.AddListener(ClickTrainModleBtn);
        WorkshopModleBtn.onClick.AddListener(ClickWorkshopModleBtn);
        //第几关
        GateLevelText.text = "第" + StorageManager.Instance.storage.gateLevel + "关";
        UpdateTrainModeStatus();
        SetBtn.onClick.AddListener(OpenSettingDialog);
        // A speed-up can already be running when the scene loads, so its effects and pulse are
        // restored here. Otherwise any leftover pulse is killed and the scale reset, as in
        // _speedUpOver.
        if (EarningsManager.Instance.IsSpeedUp)
        {
            SpeedUpEffect.SetActive(true);
            SpeedUpGoldEffect.SetActive(true);
            ShowSpeedTimeText(true);
            _setupGoldScaleAni();
        }
        else
        {
            ShowSpeedTimeText(false);
            SpeedUpEffect.SetActive(false);
            SpeedUpGoldEffect.SetActive(false);
            DOTween.Kill(Goldtext);
            DOTween.Kill(GoldIcon);
            Goldtext.transform.localScale = new Vector3(1, 1, 1);
        }
        UpdateSkinRateText();

        recommendButton.onClick.AddListener(() => { UnityWrapper.showRecommendList("lead_position"); });
        // The recommend button stays hidden when the homepage switch is 0 or AuditStatus is 1.
        if (GameConst.Instance.homepage_button_show == 0 || ConfigManager.Instance.AuditStatus == 1)
        {
            recommendButton.gameObject.SetActive(false);
        }
        else
        {
            recommendButton.gameObject.SetActive(true);
        }

        // Skipped on the first Start after launch, because firstStart is cleared at the end of
        // this method. Otherwise the recommend list shows when the passed gate count reaches
        // backhome_start and then every backhome_interval gates. For example, with start 3 and
        // interval 2, gateLevel 4, 6 and 8 (passed 3, 5 and 7) trigger it.
        if (!GameConst.Instance.sdkManager.firstStart)
        {
            int backhomeStart = GameConst.Instance.backhome_start;
            int backhomeInterval = GameConst.Instance.backhome_interval;
            int passedLevel = StorageManager.Instance.storage.gateLevel - 1;
            if (passedLevel >= backhomeStart && (passedLevel - backhomeStart) % backhomeInterval == 0 &&
                ConfigManager.Instance.AuditStatus != 1)
            {
                GameConst.Instance.sdkManager.showRecommend("lead_position");
            }
        }

        GameConst.Instance.sdkManager.firstStart = false;
    }

    /// <summary>
    /// Creates the tutorial overlay under this object's parent until the step reaches tutorialEnd,
    /// and hands its controller to TutorialStepManager.
    /// </summary>
    private void _showTutorial()
    {
        if (TutorialStepManager.Instance.tutorialStep != GameType.TutorialStep.tutorialEnd)
        {
            GameObject myTutorial = Instantiate(Tutorial, transform.parent);
            TutorialStepManager.Instance.tutorialController =
                myTutorial.GetComponent<TutorialController>();
        }
    }

    /// <summary>
    /// Called from Start and when the app regains focus. With positive offline earnings, it
    /// replaces any open offline dialog. With none, it clears firstShowOfflineDialog so that
    /// ShowSignDialog, tried right away, is no longer held back.
    /// </summary>
    private void _showOfflineEarningDialog()
    {
        if (EarningsManager.Instance.ShowEarningsTips)
        {
            double offlineEarnings = EarningsManager.Instance.GetLastOfflineEarnings();
            if (offlineEarnings > 0)
            {
                if (_tipDialog != null)
                {
                    Destroy(_tipDialog);
                }

                _tipDialog = Instantiate(TipDialog, transform.parent);
                _tipDialog.GetComponent<OfflineDialogController>().Init(offlineEarnings);
            }
            else
            {
                TutorialStepManager.Instance.firstShowOfflineDialog = false;
                ShowSignDialog();
            }
        }
    }

    /// <summary>
    /// The sign-in dialog opens once each time showSignDialog is raised. It also needs the offline
    /// dialog to be finished, sign-in to still be possible and the tutorial to have ended.
    /// </summary>
    public void ShowSignDialog()
    {
        if (!TutorialStepManager.Instance.firstShowOfflineDialog
            && !StorageManager.Instance.storage.canNotSignIn &&
            TutorialStepManager.Instance.showSignDialog &&
            TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.tutorialEnd)
        {
            Instantiate(SignInDialog, transform);
            TutorialStepManager.Instance.showSignDialog = false;
        }
    }

    private void ClickTrainModleBtn()
    {
        // The train hint is closed and its timer reset before the checks, so even a refused click
        // restarts the wait. Entry needs a player level of at least GetRushLevel and a gun on the
        // showcase, where level -1 means empty.
        CloseTrainModelTutorial();
        if (StorageManager.Instance.storage.level < GameConst.Instance.GetRushLevel)
        {
            GloablCanvasManager.Instance.ShowTips("Tips：达到" +
                                                  GameConst.Instance.GetRushLevel +
                                                  "级开启靶场训练模式");
            return;
        }

        if (StorageManager.Instance.storage.showGunData.level == -1)
        {
            GloablCanvasManager.Instance.ShowTips("Tips：把枪支拖到到展台才能去训练");
            return;
        }

        // After the load starts, lastShowTips records this mode so Update stops raising its hint,
        // and both tip flags are cleared.
        SceneManager.LoadSceneAsync("TrainningScene").completed +=
            GloablCanvasManager.Instance.LoadCompleted;

        AudioManager.Instance.StopBgm();
        TutorialStepManager.Instance.lastShowTips = GameType.LastShowTips.Train;
        TutorialStepManager.Instance.showRecruitTip = false;
        TutorialStepManager.Instance.showTrainTip = false;
    }

    private void ClickWorkshopModleBtn()
    {
        CloseRecruitModelTutorial();
        // Reports guide progress by tutorial step. The waitLevel report is sent once, guarded by
        // ThirdTimeWorkshop. Unlike the train mode there is no level gate here, only the showcase
        // check.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(2);
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(10);
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitLevel && !StorageManager.Instance.storage.ThirdTimeWorkshop)
        {
            GameConst.Instance.sdkManager.reportUserGuide(19);
            StorageManager.Instance.storage.ThirdTimeWorkshop = true;
        }

        if (StorageManager.Instance.storage.showGunData.level == -1)
        {
            GloablCanvasManager.Instance.ShowTips("Tips：把枪支拖到到展台才能去闯关");
            return;
        }

        SceneManager.LoadSceneAsync("WorkshopScene").completed +=
            GloablCanvasManager.Instance.LoadCompleted;


        AudioManager.Instance.StopBgm();
        TutorialStepManager.Instance.lastShowTips = GameType.LastShowTips.Recruit;
        TutorialStepManager.Instance.showRecruitTip = false;
        TutorialStepManager.Instance.showTrainTip = false;
    }

    /// <summary>
    /// Called once from Start. A second call would add a duplicate handler to every button.
    /// </summary>
    private void _initButton()
    {
        InitFastBuyButton();
        FastBuyButton.onClick.AddListener(_fastBuy);
        ShopButton.onClick.AddListener(OpenShop);
        SpeedUpButton.onClick.AddListener(_speedUp);
        GetDiamondButton.onClick.AddListener(_openGetDiamonDialog);
        SellButton.onClick.AddListener(() => { GloablCanvasManager.Instance.ShowTips("将枪拖动到这里来回收"); });
        SignInButton.onClick.AddListener(_openSignInDialog);
        TaskButton.onClick.AddListener(_openTaskDialog);
        ThemeButton.onClick.AddListener(_openThemeLevelDialog);
        ChangeGunButton.onClick.AddListener(_openChangeGunDialog);
        NovicesRewardButton.onClick.AddListener(() =>
        {
            // Logs a click analytics event before opening the novice reward dialog.
            Dictionary<string, string> analysis = new Dictionary<string, string>();
            analysis.Add("state", "click");
            AnalysisManager.Instance.TriggerCustomEvent("gunkinger", analysis);
            _openNovicesRewardDialog();
        });
        HelpButton.onClick.AddListener(_openHelpDialog);
        DialButton.onClick.AddListener(_openDialDialog);
    }

    /// <summary>
    /// Each opener instantiates a fresh dialog prefab under this object. Nothing here tracks the
    /// instance, so repeated clicks create repeated copies.
    /// </summary>
    private void _openDialDialog()
    {
        Instantiate(DialDialog, transform);
    }

    private void _openHelpDialog()
    {
        Instantiate(HelpDialog, transform);
    }

    private void _openNovicesRewardDialog()
    {
        Instantiate(NovicesRewardDialog, transform);
    }

    private void _openChangeGunDialog()
    {
        Instantiate(ChangeGunDialog, transform);
    }

    private void _openTaskDialog()
    {
        Instantiate(TaskDialog, transform);
    }

    private void _openThemeLevelDialog()
    {
        Instantiate(ThemeLevelDialog, transform);
    }

    private void _openSignInDialog()
    {
        Instantiate(SignInDialog, transform);
    }

    private void _fastBuy()
    {
        // Every click counts toward the ad cadence in showAd, even when the purchase is refused.
        StorageManager.Instance.BugGunTimes++;
        showAd();
        var script = FastBuyButton.gameObject.GetComponent<FastBuyButtonController>();
        // With enough gold and a free unlocked slot, an upgraded buy can replace the normal one.
        // Without enough gold, fallbacks run in order: the air-drop box dialog, the first-time
        // no-gold tip, a plain tip once the video reward limit is reached, and otherwise the
        // get-gold dialog.
        if (StorageManager.Instance.storage.gold - script.Price >= 0)
        {
            if (GetUnActiveItem() <= 0)
            {
                GloablCanvasManager.Instance.ShowTips("位置已满，合成或拖拽拆解回收");
            }
            else
            {
                // The upgrade rule applies once the player level and the FastBuyManager purchase
                // counter pass their thresholds. A config key k matches when the player level
                // minus k equals the button's gun level, and the new level adds 1 to
                // updateConfig[k] levels. For example, player level 20, key 3, button level 17 and
                // value 2 give level 18 or 19.
                if (StorageManager.Instance.storage.level >= GameConst.Instance.FastBuyUpdateOpenLevel && FastBuyManager.Instance.count >= GameConst.Instance.FastBuyUpdateCoutCtr)
                {
                    var newLevel = 0;
                    foreach (var key in FastBuyManager.Instance.updateConfig.Keys)
                    {
                        if (StorageManager.Instance.storage.level - key == script.Level)
                        {
                            //伪随机
                            var random = new System.Random();
                            newLevel = script.Level + random.Next(1, FastBuyManager.Instance.updateConfig[key] + 1);
                        }
                    }

                    // newLevel stays 0 when no key matches, so the normal purchase runs.
                    if (newLevel == 0)
                    {
                        FastBuyGun();
                    }
                    else
                    {
                        // A count of -1 makes FastBuyGun stop counting buys, and fails the counter
                        // test above, until the count is set back to 0 or more.
                        FastBuyManager.Instance.count = -1;
                        Instantiate(UpdateGunDialog, transform).GetComponent<UpdateGunDialogController>().Init(script.Level, newLevel);
                    }
                }
                else
                {
                    FastBuyGun();
                }
            }
        }
        else
        {
            // 显示空投盒子
            if (AirDropManager.Instance.boxCount > 0)
            {
                Instantiate(airDropController.AirDropDialog, transform).GetComponent<AirDropDialogController>()
                    .Init(airDropController);
                return;
            }

            if (!StorageManager.Instance.storage.isFirstNoGold)
            {
                ShowFirstNoGoldTips();
                return;
            }

            if (StorageManager.Instance.storage.noGoldVideoSuccesCount >= GameConst.Instance.LimitGoldDialogCout)
            {
                GloablCanvasManager.Instance.ShowTips("金币不足！");
                return;
            }

            GoldNotEnough();
        }
    }

    /// <summary>
    /// A level of 0 buys the button's current level and feeds the upgrade counter; any other level
    /// places that gun instead. The button's Price is charged either way, and goldBuyCount[Level -
    /// 1] records the purchase under the button level (level 1 at index 0). The button is then
    /// refreshed for the next buy.
    /// </summary>
    public void FastBuyGun(int level = 0)
    {
        var script = FastBuyButton.gameObject.GetComponent<FastBuyButtonController>();
        // During the buy step, the first purchase reports guide step 7, and the third moves the
        // tutorial on to merging and resets the counter.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.buyGun)
        {
            TutorialStepManager.Instance.buyGunCount++;
            if (TutorialStepManager.Instance.buyGunCount == 1)
            {
                GameConst.Instance.sdkManager.reportUserGuide(7);
            }

            if (TutorialStepManager.Instance.buyGunCount >= 3)
            {
                TutorialStepManager.Instance.buyGunCount = 0;
                TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.compoundGun;
            }
        }

        // After a workshop visit during waitLevel, the 1st, 2nd and 5th purchases report guide
        // steps 15, 16 and 17.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitLevel && TutorialStepManager.Instance.lastSceneName == "WorkshopScene")
        {
            TutorialStepManager.Instance.buyGunCount++;
            if (TutorialStepManager.Instance.buyGunCount == 1)
            {
                GameConst.Instance.sdkManager.reportUserGuide(15);
            }
            else if (TutorialStepManager.Instance.buyGunCount == 2)
            {
                GameConst.Instance.sdkManager.reportUserGuide(16);
            }
            else if (TutorialStepManager.Instance.buyGunCount == 5)
            {
                GameConst.Instance.sdkManager.reportUserGuide(17);
            }
        }

        if (level == 0)
        {
            CreatNewItem(script.Level);
            if (FastBuyManager.Instance.count >= 0 && StorageManager.Instance.storage.level >= GameConst.Instance.FastBuyUpdateOpenLevel)
            {
                FastBuyManager.Instance.count++;
            }
        }
        else
        {
            CreatNewItem(level);
        }

        StorageManager.Instance.storage.gold -= script.Price;
        AddGold();
        StorageManager.Instance.storage.goldBuyCount[script.Level - 1]++;

        InitFastBuyButton();
    }

    public void ShowFirstOverLevelTips()
    {
        // The tip is shown at most once, guarded by isFirstHightLevelOver, and only from player
        // level 12 on.
        if (StorageManager.Instance.storage.isFirstHightLevelOver || StorageManager.Instance.storage.level<12)
        {
            return;
        }

        int max = -1;
        int min = 100;
        // Only guns count: empty slots (-1) and boxes (0) are skipped. The gap tip shows once,
        // when the spread between the highest and lowest gun levels exceeds 11.
        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            if (item.level < 1)
            {
                continue;
            }
            if (item.level > max)
            {
                max = item.level;
            }

            if (item.level < min)
            {
                min = item.level;
            }
        }

        // Guns at levels 3 and 15 give a spread of 12 and show the tip, while 3 and 14 give 11 and
        // do not. With no guns, max stays -1 and min stays 100, so nothing shows.
        if (max - min > 11)
        {
            StorageManager.Instance.storage.isFirstHightLevelOver = true;
            FirstOverLevelTips.SetActive(true);
        }
    }

    public void ShowFirstGetGoldTips()
    {
        StorageManager.Instance.storage.isFirstGetGold = true;
        FirstGetGoldTips.SetActive(true);
    }

    public void ShowFirstNoGoldTips()
    {
        // Sends the same ne_level event with the player level that GoldNotEnough sends. It also
        // marks the first no-gold tip as seen, so _fastBuy skips it next time.
        Dictionary<string, string> paramet = new Dictionary<string, string>();
        paramet.Add("state", StorageManager.Instance.storage.level.ToString());
        AnalysisManager.Instance.TriggerCustomEvent("ne_level", paramet);
        StorageManager.Instance.storage.isFirstNoGold = true;
        FirstNoGoldTips.SetActive(true);
    }

    public void InitFastBuyButton()
    {
        // FastBuyManager.Buy() supplies the level. _fastBuy and FastBuyGun then read Level and
        // Price back from the button controller.
        int lv = FastBuyManager.Instance.Buy();
        FastBuyButton.gameObject.GetComponent<FastBuyButtonController>().Init(lv);
    }

    private void _initData()
    {
        // _addData must run before _initItem so that storage holds a row for every slot. The
        // zero-amount AddDiamond and AddGold calls only redraw the labels.
        _addData();
        AddDiamond();
        AddGold();
        _initItem();
        UpdateShowItem();
        _initRedPoint();
    }

    public void UpdateAllEarnings()
    {
        double allEarnings = EarningsManager.Instance.GetAllEarnings();
        EarningsText.text = EarningsManager.Instance.NumberFormat(allEarnings) + "/秒";
    }

    private void _initPoint()
    {
        // The locked slots are the last storage.lockCount ones. With 12 slots and lockCount 4,
        // lockStartLv is 7 and slots 8 to 11 start locked. Each slot starts empty (level -1) with
        // a parentId equal to its index.
        int lockStartLv = ItemCount - StorageManager.Instance.storage.lockCount - 1;
        for (int i = 0; i < ItemCount; i++)
        {
            bool isLock = i > lockStartLv;
            var itemScript = Instantiate(PointPrefab, ContentOj.transform).GetComponent<ItemController>();
            itemScript.gunData.parentId = i;
            itemScript.gunData.level = -1;
            itemScript.SetLockStaus(isLock);
            _pointList.Add(itemScript);
        }
    }

    private void _addData()
    {
        // Runs only when the saved row count differs from ItemCount. It first places a level 1 gun
        // in the first free unlocked slot, then appends the gunData of every slot whose parentId
        // is above the last saved row's. An empty save takes every slot, and a save holding rows 0
        // to 7 with 12 slots gains rows 8 to 11.
        if (StorageManager.Instance.storage.gunData.Count != ItemCount)
        {
            CreatNewItem(1);
            foreach (var item in _pointList)
            {
                if (StorageManager.Instance.storage.gunData.Count == 0 ||
                    item.gunData.parentId >
                    StorageManager.Instance.storage.gunData[StorageManager.Instance.storage.gunData.Count - 1].parentId)
                {
                    StorageManager.Instance.storage.gunData.Add(item.gunData);
                }
            }
        }
    }

    private void _initItem()
    {
        // Restores slots from saved rows: -1 stays empty, 0 becomes a box, and any level above 50
        // is clamped to 50 in storage before the gun is shown. Rows are placed by parentId, so
        // each parentId must be below the slot count.
        if (StorageManager.Instance.storage.gunData == null || StorageManager.Instance.storage.gunData.Count == 0)
        {
            return;
        }

        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            if (item.level != -1)
            {
                if (item.level == 0)
                {
                    _pointList[item.parentId].InitBox();
                }
                else
                {
                    if (item.level > 50)
                    {
                        item.level = 50;
                    }
                    _pointList[item.parentId].InitItem(item.level);
                }
            }
        }
    }


    public void UpdateShowItem()
    {
        // Nothing is shown when there is no saved showcase row or when it holds level -1.
        if (StorageManager.Instance.storage.showGunData == null ||
            StorageManager.Instance.storage.showGunData.level == -1)
        {
            return;
        }

        _showGunController.InitGun();
        showAreaController.ShowLevelText();
    }

    public void SetShowItem(int level)
    {
        StorageManager.Instance.storage.showGunData.level = level;
        UpdateShowItem();
    }

    public void CleanShowItem()
    {
        _showGunController.CleanGun();
        UpdateAllEarnings();
        showAreaController.HideLevelText();
    }

    /// <summary>
    /// Toggles the workshop lock and available objects by comparing the player level with
    /// GetRushLevel, the same threshold that ClickTrainModleBtn checks.
    /// </summary>
    public void UpdateTrainModeStatus()
    {
        if (StorageManager.Instance.storage.level >= GameConst.Instance.GetRushLevel)
        {
            WorkshopLockGameObject.SetActive(false);
            WorkshopAvailableGameObject.SetActive(true);
        }
        else
        {
            WorkshopLockGameObject.SetActive(true);
            WorkshopLockText.text = GameConst.Instance.GetRushLevel + "级解锁";
            WorkshopAvailableGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the first unlocked empty slot in list order, plays its creation effect, checks the
    /// level-gap tip and hides the buy hint. Returns false and shows the slots-full tip when no
    /// unlocked slot is empty.
    /// </summary>
    public bool CreatNewItem(int level)
    {
        bool showAlert = true;
        foreach (var item in _pointList)
        {
            if (item.IsLock)
            {
                continue;
            }

            if (item.IsEmpty)
            {
                showAlert = false;
                item.InitItem(level, true);
                item.CreatEffectGameObject.SetActive(true);
                ShowFirstOverLevelTips();
                CloseBuyTutorial();
                break;
            }
        }

        if (showAlert)
        {
            GloablCanvasManager.Instance.ShowTips("位置已满，合成或拖拽拆解回收");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Lowers storage.lockCount only when some slot is still locked. The slots' own lock state is
    /// not changed here, and in this class the count is read only by _initPoint.
    /// </summary>
    public void UnlockItem()
    {
        bool showAlert = true;
        foreach (var item in _pointList)
        {
            if (item.IsLock)
            {
                showAlert = false;
                StorageManager.Instance.storage.lockCount -= 1;
                break;
            }
        }

        if (showAlert)
        {
            GloablCanvasManager.Instance.ShowTips("已经全部解锁！！");
        }
    }

    /// <summary>
    /// Counts occupied slots, boxes at level 0 included, whether locked or not.
    /// </summary>
    public int GetActiveItem()
    {
        int count = 0;
        foreach (var item in _pointList)
        {
            if (item.gunData.level != -1)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts free slots; _fastBuy and the box timer check this count before placing anything.
    /// </summary>
    public int GetUnActiveItem()
    {
        int count = 0;
        foreach (var item in _pointList)
        {
            // Counts the slots CreatNewItem can fill: empty and unlocked.
            if (item.gunData.level == -1 && !item.IsLock)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Handler for SkinUpdate. It redraws every slot that holds a gun of the updated level.
    /// </summary>
    public void UpdateSkinItem(int level)
    {
        foreach (var item in _pointList)
        {
            if (item.gunData.level == level)
            {
                item.UpdateItem(false);
            }
        }
    }

    public void OpenShop()
    {
        if (FirstNoGoldTips.activeInHierarchy)
        {
            FirstNoGoldTips.SetActive(false);
        }

        Instantiate(ShopPrefab, transform);
    }

    public void GoldNotEnough()
    {
        Dictionary<string, string> paramet = new Dictionary<string, string>();
        paramet.Add("state", StorageManager.Instance.storage.level.ToString());
        AnalysisManager.Instance.TriggerCustomEvent("ne_level", paramet);
        Instantiate(GetGoldDialog, transform);
    }

    public void OpenSettingDialog()
    {
        Instantiate(SettingDialog, transform);
    }

    /// <summary>
    /// The notice dialog needs UpdateManager's Version to be set. OnEnable calls this when the
    /// update check passes.
    /// </summary>
    public void OpenNoticeDailog()
    {
        if (UpdateManager.Instance.Version != null)
            Instantiate(NoticeDialog, transform);
    }

    public void QuitGame()
    {
        Main.ForceQuitApplication();
    }

    /// <summary>
    /// A count of 0, the default, only redraws the label from the stored total, which is how
    /// _initData uses it.
    /// </summary>
    public void AddDiamond(int count = 0)
    {
        StorageManager.Instance.storage.diamond += count;
        DiamondText.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);
    }

    /// <summary>
    /// Lights up or clears every other slot holding the same level as the given gun, the same
    /// pairing _findCompound looks for. The gun's own slot is skipped by parentId.
    /// </summary>
    public void ShowHighLightItem(GunData data, bool show)
    {
        foreach (var item in _pointList)
        {
            if (item.gunData.level == data.level && item.gunData.parentId != data.parentId)
            {
                item.ShowEffect(show);
            }
        }
    }

    /// <summary>
    /// Returns the first slot with level -1, locked or not, or null when there is none. The box
    /// timer calls it only after GetUnActiveItem reports a free unlocked slot.
    /// </summary>
    public GameObject GetEmptyPoint()
    {
        foreach (var item in _pointList)
        {
            if (item.gunData.level == -1)
            {
                return item.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Amounts are doubles and can be negative. FastBuyGun deducts the price from storage directly
    /// and then calls this with no amount to redraw the label.
    /// </summary>
    public void AddGold(double count = 0)
    {
        StorageManager.Instance.storage.gold += count;
        Goldtext.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.gold);
    }

    /// <summary>
    /// Also refreshes the workshop lock state, in case the player level now reaches GetRushLevel.
    /// </summary>
    public void UnlockLevel()
    {
        Instantiate(UnlockDialog, transform);
        UpdateTrainModeStatus();
    }

    private void _speedUp()
    {
        // Opening the speed-up dialog dismisses the first-earnings tip and clears the speed-up red
        // point in RedPointManager.
        if (FirstGetGoldTips.activeInHierarchy)
        {
            FirstGetGoldTips.SetActive(false);
        }

        Instantiate(SpeedUpDialog, transform);
        if (RedPointManager.Instance.speedUpRedPoint)
        {
            RedPointManager.Instance.speedUpRedPoint = false;
            SpeedUpRedPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for SpeedUp, called with the remaining time text, so it runs repeatedly while a
    /// speed-up lasts. The effect's active state guards the pulse, so only one pair of looping
    /// sequences is started.
    /// </summary>
    private void _updateSpeedTimeText(string time)
    {
        SpeedUpTimeText.text = time;
        if (!SpeedUpEffect.activeSelf)
        {
            SpeedUpEffect.SetActive(true);
            _setupGoldScaleAni();
        }

        if (!SpeedUpGoldEffect.activeSelf)
        {
            SpeedUpGoldEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Each sequence scales to 1.2 and back in 0.1 s and loops forever (-1). SetTarget ties the
    /// sequences to the text and icon, so DOTween.Kill on those objects stops them.
    /// </summary>
    private void _setupGoldScaleAni()
    {
        //金币缩放动画
        Sequence textSeq = DOTween.Sequence();
        textSeq.SetTarget(Goldtext);
        textSeq.Append(Goldtext.rectTransform.DOScale(1.2f, 0.05f));
        textSeq.Append(Goldtext.rectTransform.DOScale(1.0f, 0.05f));
        textSeq.SetLoops(-1);

        Sequence iconSeq = DOTween.Sequence();
        iconSeq.SetTarget(GoldIcon);
        iconSeq.Append(GoldIcon.rectTransform.DOScale(1.2f, 0.05f));
        iconSeq.Append(GoldIcon.rectTransform.DOScale(1.0f, 0.05f));
        iconSeq.SetLoops(-1);
    }

    private void _openGetDiamonDialog()
    {
        Instantiate(GetDiamondDialog, transform);
    }

    #region 红点相关

    /// <summary>
    /// Sets the red points at scene start from RedPointManager flags, the sign-in state, the task
    /// status and the dial count.
    /// </summary>
    private void _initRedPoint()
    {
        GiftBagRedPoint.SetActive(RedPointManager.Instance.giftBagRedPoint);
        ShopRedPoint.SetActive(RedPointManager.Instance.shopRedPoint);
        SpeedUpRedPoint.SetActive(RedPointManager.Instance.speedUpRedPoint);
        NotivesRedPoint();
        SignInRedPoint.SetActive(!StorageManager.Instance.storage.canNotSignIn);
        TaskRedPoint.SetActive(TaskManager.Instance.showRedDot());
        SetDialRedPoint();
    }

    public void SetDialRedPoint()
    {
        // The dial red point shows while at least one dial count remains.
        if (StorageManager.Instance.storage.DialCount > 0)
        {
            DialRedPoint.SetActive(true);
        }
        else
        {
            DialRedPoint.SetActive(false);
        }
    }

    public void NotivesRedPoint()
    {
        // For novice days 0 to 6: once canNotSignInNovices is set, both points hide. Otherwise the
        // first point shows when gateLevel has reached the day's unlockGateLevel, and the second
        // shows when it has not.
        if (StorageManager.Instance.storage.novicesRewardDayCount <= 6)
        {
            var data = NovicesRewardManager.Instance.GetDayRewardData(StorageManager.Instance.storage
                .novicesRewardDayCount);
            if (StorageManager.Instance.storage.canNotSignInNovices)
            {
                NovicesRewardRedPiont.SetActive(false);
                NovicesRewardRedPiont1.SetActive(false);
            }
            else
            {
                if (StorageManager.Instance.storage.gateLevel >= data.unlockGateLevel)
                {
                    NovicesRewardRedPiont.SetActive(true);
                    NovicesRewardRedPiont1.SetActive(false);
                }
                else
                {
                    NovicesRewardRedPiont.SetActive(false);
                    NovicesRewardRedPiont1.SetActive(true);
                }
            }
        }
    }

    #endregion

    #region 新手引导间隔时间

    private int _buyTime = 0;
    private int _levelTime = 0;
    private int _trainTime = 0;
    public GameObject FingerPrefab;
    /// <summary>
    /// The current merge-hint finger, or null when there is none. Update creates a new finger only
    /// while this is null.
    /// </summary>
    private GameObject _finger;
    public GameObject HelpDialog;
    public Button HelpButton;
    public GameObject TaskCompeleteDialog;
    public GameObject ThemeTipsDialog;
    public GameObject UpdateGunDialog;
    /// <summary>
    /// _time runs from scene start and is not reset in this class. _boxTime times the free box
    /// drops in Update.
    /// </summary>
    private float _time;
    private float _boxTime;
    public GameObject BoxAni;
    public Button recommendButton;

    /// <summary>
    /// Each Close method hides its hint and restarts that hint's idle timer from 0.
    /// </summary>
    public void CloseRecruitModelTutorial()
    {
        _clickRecruitModelInterval = 0;
        RecruitModelTutorial.SetActive(false);
    }

    public void CloseTrainModelTutorial()
    {
        _clickTrainModelInterval = 0;
        TrainModelTutorial.SetActive(false);
    }

    public void CloseThemeTutorial()
    {
        _clickThemeInterval = 0;
        ThemeTutorial.SetActive(false);
    }

    /// <summary>
    /// Hides the theme hint after 3 seconds through Loom. The Instance check skips the call if this
    /// controller was destroyed in the meantime, because Unity treats a destroyed object as null.
    /// </summary>
    public void OpenThemeTutorial()
    {
        ThemeTutorial.SetActive(true);
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (Instance)
            {
                Instance.ThemeTutorial.SetActive(false);
            }
        }, 3f);
    }

    public void CloseBuyTutorial()
    {
        _clickBuyInterval = 0;
        BuyTutorial.SetActive(false);
    }


    private void Update()
    {
        // Once _time passes WorkshopFingerCtr, the workshop finger is switched on and stays on.
        _time += Time.deltaTime;
        if (_time >= GameConst.Instance.WorkshopFingerCtr)
        {
            WorkShopFinger.SetActive(true);
        }

        // The recruit hint applies above GetRushLevel. Returning when lastShowTips is Recruit ends
        // the whole Update for this frame, so the hints, merge finger and box timer below do not
        // run either. The hint appears after _levelTime seconds, unless showTrainTip is set.
        if (StorageManager.Instance.storage.level > GameConst.Instance.GetRushLevel)
        {
            if (TutorialStepManager.Instance.lastShowTips == GameType.LastShowTips.Recruit)
            {
                return;
            }

            if (!RecruitModelTutorial.activeInHierarchy)
            {
                _clickRecruitModelInterval += Time.deltaTime;
                if (_clickRecruitModelInterval >= _levelTime && !TutorialStepManager.Instance.showTrainTip)
                {
                    RecruitModelTutorial.SetActive(true);
                    TutorialStepManager.Instance.showRecruitTip = true;
                }
            }
        }

        // After the tutorial, the train hint waits _trainTime seconds unless showRecruitTip is
        // set, and the buy hint waits _buyTime seconds. Here too, lastShowTips equal to Train
        // returns from Update for the rest of the frame.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.tutorialEnd)
        {
            if (TutorialStepManager.Instance.lastShowTips == GameType.LastShowTips.Train)
            {
                return;
            }

            if (!TrainModelTutorial.activeInHierarchy)
            {
                _clickTrainModelInterval += Time.deltaTime;
                if (_clickTrainModelInterval >= _trainTime && !TutorialStepManager.Instance.showRecruitTip)
                {
                    TrainModelTutorial.SetActive(true);
                    TutorialStepManager.Instance.showTrainTip = true;
                }
            }

            if (!BuyTutorial.activeInHierarchy)
            {
                _clickBuyInterval += Time.deltaTime;
                if (_clickBuyInterval >= _buyTime)
                {
                    BuyTutorial.SetActive(true);
                }
            }
        }

        // Uses the same unlock test as Awake. The theme hint appears after ThemeTipsTime seconds
        // without a click.
        if (StorageManager.Instance.storage.themeLevelData[GameType.Theme.FruitTheme].GateLevel > 1 ||
            StorageManager.Instance.storage.gateLevel >= ThemeManager.Instance.themeData[GameType.Theme.FruitTheme].UnlockLevel)
        {
            if (!ThemeTutorial.activeInHierarchy)
            {
                _clickThemeInterval += Time.deltaTime;
                if (_clickThemeInterval >= GameConst.Instance.ThemeTipsTime)
                {
                    ThemeTutorial.SetActive(true);
                }
            }
        }

        //合成引导  1-7 级
        if (StorageManager.Instance.storage.level <= 7)
        {
            // Clamping to exactly 5 lets the float equality below match. Moving the counter to 6
            // then fails both tests, so the finger is offered once per reset of the counter.
            if (_compoundInterval < 5)
            {
                _compoundInterval += Time.deltaTime;
                if (_compoundInterval >= 5)
                {
                    _compoundInterval = 5;
                }
            }

            if (_compoundInterval == 5 && _finger == null)
            {
                _compoundInterval = 6;
                CompoundTutorial();
            }
        }

        // Player levels 3 to 6 get a free box every FlyBoxConfig time seconds when a free unlocked
        // slot exists. The timer restarts whether or not a box is placed.
        if (StorageManager.Instance.storage.level >= 3 && StorageManager.Instance.storage.level < 7)
        {
            _boxTime += Time.deltaTime;
            if (_boxTime >= (int)GameConst.Instance.FlyBoxConfig["time"])
            {
                _boxTime = 0;
                if (GetUnActiveItem() > 0)
                {
                    var point = GetEmptyPoint();
                    if (point)
                    {
                        var script = point.GetComponent<ItemController>();
                        var box = script.InitBox();
                        if (box)
                        {
                            // The real box stays hidden while a copy of BoxAni pops to scale 1.8,
                            // settles at 1.5, then shrinks to 1 while flying to the slot in 0.3 s.
                            // The copy is destroyed and the box shown only when the flight ends.
                            box.SetActive(false);

                            var aniBox = Instantiate(BoxAni, transform);
                            Sequence seq = DOTween.Sequence();
                            seq.SetTarget(aniBox);
                            seq.Append(aniBox.transform.DOScale(1.8f, 0.2f)).AppendInterval(0).Append(aniBox.transform.DOScale(1.5f, 0.2f)).OnComplete(() =>
                            {
                                aniBox.transform.DOScale(1.0f, 0.3f);
                                aniBox.transform.DOMove(box.transform.position, 0.3f).OnComplete(() =>
                                {
                                    Destroy(aniBox);
                                    box.SetActive(true);
                                });
                                seq.Kill();
                            });
                        }
                    }
                }
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // When the player returns after at least GetOfflineMinTime seconds away, the offline
            // earnings dialog is offered again and replaces any open one.
            if (EarningsManager.Instance.GetSecondsSinceLastOnline() >= GameConst.Instance.GetOfflineMinTime)
            {
                EarningsManager.Instance.ShowEarningsTips = true;
                _showOfflineEarningDialog();
            }
        }
    }

    #endregion

    /// <summary>
    /// Each effect is parented to the object it plays over: the gold effect point, the diamond
    /// icon, the sell button or this object.
    /// </summary>
    public void ShowCollectGoldEffect()
    {
        Instantiate(CollectGoldEffect, GoldEffectPoint.transform);
    }

    public void ShowCollectDiamondEffect()
    {
        Instantiate(CollectDiamondEffect, DiamondIcon.transform);
    }

    public void ShowSellEffect()
    {
        Instantiate(SellEffect, SellButton.transform);
    }

    public void ShowChangeGunEffect()
    {
        Instantiate(ChangeGunEffect, transform);
    }

    public void ShowNovicesRewardTipDialog()
    {
        // The tip dialog is shown once each time showNovicesRewardTipDialog is raised. It also
        // needs the tutorial to be finished, at least one train or workshop play, and novice
        // sign-in to be still open.
        if (!StorageManager.Instance.storage.canNotSignInNovices && TutorialStepManager.Instance.tutorialStep ==
            GameType.TutorialStep.tutorialEnd &&
            TutorialStepManager.Instance.showNovicesRewardTipDialog)
        {
            if (TutorialStepManager.Instance.playTranCount >= 1 || TutorialStepManager.Instance.playWorkShopCount >= 1)
            {
                TutorialStepManager.Instance.showNovicesRewardTipDialog = false;
                Instantiate(NovicesRewardTipDialog, transform);
            }
        }
    }

    private void _autoShowThemeDialog()
    {
        // Opens the theme dialog when ThemeManager requests it, then clears the request.
        if (ThemeManager.Instance.ShowThemeDialog)
        {
            _openThemeLevelDialog();
            ThemeManager.Instance.ShowThemeDialog = false;
        }
    }

    /// <summary>
    /// Update calls this once the merge counter reaches 5; any earlier finger is removed first.
    /// With a mergeable pair, a finger moves from the first slot to the second in 1.2 s and
    /// restarts forever. With no pair, the buy hint shows if the gold covers the button price.
    /// </summary>
    public void CompoundTutorial()
    {
        List<int> findCompoundList = _findCompound();
        DestoryFinger();
        if (findCompoundList == null)
        {
            FastBuyButtonController script = FastBuyButton.gameObject.GetComponent<FastBuyButtonController>();
            if (StorageManager.Instance.storage.gold - script.Price >= 0)
            {
                BuyTutorial.SetActive(true);
            }
        }
        else
        {
            Sequence seq = DOTween.Sequence();
            _finger = Instantiate(FingerPrefab, transform);
            // The list holds parentIds, which equal PointList indexes. Only its first two entries
            // are used, even when more slots share the level.
            Vector3 targetStart = PointList[findCompoundList[0]].gameObject.GetComponent<RectTransform>().position;
            Vector3 targetEnd = PointList[findCompoundList[1]].gameObject.GetComponent<RectTransform>().position;
            RectTransform rectTransform = _finger.GetComponent<RectTransform>();
            rectTransform.position = targetStart;
            seq.Append(rectTransform.DOMove(targetEnd, 1.2f));
            seq.SetLoops(-1, LoopType.Restart);
        }
    }

    /// <summary>
    /// Resetting the counter to 0 makes Update wait another 5 seconds before pointing again.
    /// Nothing happens when no finger exists.
    /// </summary>
    public void DestoryFinger()
    {
        if (_finger)
        {
            _compoundInterval = 0;
            DOTween.Kill(_finger);
            Destroy(_finger);
            _finger = null;
        }
    }

    /// <summary>
    /// Groups occupied slots by level, boxes at level 0 included, and returns the parentIds for the
    /// lowest level below 50 held by two or more slots, or null if there is none. For example,
    /// level 0 at slot 3, level 2 at slots 1 and 4, and level 5 at slots 0 and 6 give [1, 4].
    /// </summary>
    private List<int> _findCompound()
    {
        Dictionary<int, List<int>> slotsByLevel = new Dictionary<int, List<int>>();
        foreach (var item in PointList)
        {
            if (item.gunData.level != -1)
            {
                if (!slotsByLevel.ContainsKey(item.gunData.level))
                {
                    slotsByLevel.Add(item.gunData.level, new List<int>());
                }

                slotsByLevel[item.gunData.level].Add(item.gunData.parentId);
            }
        }

        var sortedSlotsByLevel = slotsByLevel.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
        foreach (var item in sortedSlotsByLevel)
        {
            if (item.Value.Count >= 2 && item.Key < 50)
            {
                return item.Value;
            }
        }

        return null;
    }

    public void UpdateSkinRateText()
    {
        // Both multipliers are stored as factors around 1, so only their excess over 1 is shown.
        // For example, a SkinRate of 1.2 with a gainGate of 1.1 gives +30%; rounding to the
        // nearest point drops the float error.
        int rate = Mathf.RoundToInt(
            (EarningsManager.Instance.SkinRate - 1 + (PrivilegeManager.Instance.gainGate - 1)) * 100);
        SkinRateText.text = "挂机收益加成: +" + rate + "%";
    }

    /// <summary>
    /// Marks this scene as the one just left, for the lastSceneName checks in the next scene.
    /// </summary>
    private void OnDestroy()
    {
        TutorialStepManager.Instance.lastSceneName = "MainScene";
    }

    public void ShowTaskCompeleteDialog()
    {
        // Runs once each time showTaksDialog is raised and only when the config switch is 1.
        // Everyday tasks open the task list, and other task types open the completion dialog.
        if (TutorialStepManager.Instance.showTaksDialog &&
            GameConst.Instance.TaskCompleteDialogCtrl == 1)
        {
            TutorialStepManager.Instance.showTaksDialog = false;
            if (TutorialStepManager.Instance.taskType == GameType.TaskType.everyday)
            {
                Instantiate(TaskDialog, transform);
            }
            else
            {
                Instantiate(TaskCompeleteDialog, transform);
            }
        }
    }

    /// <summary>
    /// Before today's reward is signed, the tip shows that reward's gate level and gun. After
    /// signing, it previews the next day, and it is hidden on the last day (count 6). The count is
    /// zero-based, so after signing at count 2 the tip reads day 4 and shows the reward for count
    /// 3.
    /// </summary>
    public void UpdateNovicesRewardTips()
    {
        if (StorageManager.Instance.storage.novicesRewardDayCount <= 6)
        {
            if (!StorageManager.Instance.storage.canNotSignInNovices)
            {
                NovicesRewardTips.SetActive(true);
                var data = NovicesRewardManager.Instance.GetDayRewardData(StorageManager.Instance.storage
                    .novicesRewardDayCount);
                NovicesRewardTipsText.text = "第" + data.unlockGateLevel + "关";
                // Destroy is deferred to the end of the frame, so the children stay in place and
                // the index loop visits each one.
                for (int i = 0; i < NovicesRewardTipsGunPoint.transform.childCount; i++)
                {
                    Destroy(NovicesRewardTipsGunPoint.transform.GetChild(i).gameObject);
                }

                string skinName = SkinManager.Instance.GetSkinPrefabName(data.skinRewards[0].skinLevel,
                    data.skinRewards[0].skinId);
                // Falls back to the Mauser model when no prefab exists for the skin. Only the
                // first skin reward is shown.
                var weapon = ResourceManager.Instance.LoadResource("MainGunItem/" + skinName);
                weapon = weapon ? weapon : ResourceManager.Instance.LoadResource("MainGunItem/Mauser");
                Instantiate(weapon,
                    NovicesRewardTipsGunPoint.transform);
            }
            else
            {
                if (StorageManager.Instance.storage.novicesRewardDayCount == 6)
                {
                    NovicesRewardTips.SetActive(false);
                }
                else
                {
                    NovicesRewardTips.SetActive(true);
                    NovicesRewardTipsText.text = "第" + (StorageManager.Instance.storage.novicesRewardDayCount + 2) + "天";
                    for (int i = 0; i < NovicesRewardTipsGunPoint.transform.childCount; i++)
                    {
                        Destroy(NovicesRewardTipsGunPoint.transform.GetChild(i).gameObject);
                    }

                    var data = NovicesRewardManager.Instance.GetDayRewardData(StorageManager.Instance.storage
                        .novicesRewardDayCount + 1);

                    string skinName = SkinManager.Instance.GetSkinPrefabName(data.skinRewards[0].skinLevel,
                        data.skinRewards[0].skinId);
                    var weapon = ResourceManager.Instance.LoadResource("MainGunItem/" + skinName);
                    weapon = weapon ? weapon : ResourceManager.Instance.LoadResource("MainGunItem/Mauser");
                    Instantiate(weapon
                        , NovicesRewardTipsGunPoint.transform);
                }
            }
        }
    }

    public void OpenSkipRewardDialog()
    {
        // Step 2 is advanced to 3 as the dialog opens, so the dialog appears once.
        if (StorageManager.Instance.storage.OpenSkipStep == 2)
        {
            StorageManager.Instance.storage.OpenSkipStep = 3;
            Instantiate(SkipRewardDialog, transform);
        }
    }

    public void OpenSkipDialog()
    {
        // The flag is cleared before the dialog opens, so the dialog appears once each time the
        // flag is raised.
        if (TutorialStepManager.Instance.showSkipDialog)
        {
            TutorialStepManager.Instance.showSkipDialog = false;
            Instantiate(SkipDialog, transform);
        }
    }

    private void showAd()
    {
        // Fires on every gun_buy_times-th fast-buy click; with 5, it fires on clicks 5, 10 and 15.
        // A gun_buy_show of 1 shows an interstitial, 2 shows a feed ad, and any other value shows
        // nothing.
        bool reachBuyTimes = StorageManager.Instance.BugGunTimes >= GameConst.Instance.gun_buy_times &&
                             StorageManager.Instance.BugGunTimes % GameConst.Instance.gun_buy_times == 0;
        if (GameConst.Instance.gun_buy_show == 1 && reachBuyTimes)
        {
            GameConst.Instance.sdkManager.showInteraction("halfscreen_gun_buy", null);
            return;
        }

        if (GameConst.Instance.gun_buy_show == 2 && reachBuyTimes)
        {
            GameConst.Instance.sdkManager.showdrawfeed("original_gun_buy", "bugGun");
        }
    }
}
