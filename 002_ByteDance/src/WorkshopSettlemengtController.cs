/*
 * Runs the end-of-level settlement screen for a workshop stage. Init judges pass or fail from the
 * destroy count against the goal, builds the matching layout, moves stored progress forward on a
 * pass, reports tutorial and analytics steps and schedules at most one end-of-game ad. Start wires
 * the buttons to four paths: claim the base reward, claim a multiplied reward after a rewarded
 * video, go on to the next level or replay (both spend power), or return to the main scene. The
 * fields _isPass, _isGet, _canClick and _diamondAward carry state between Init, the button
 * handlers and the ad callbacks. A claim ends with a coin animation and a load of MainScene.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using DG.Tweening;
using ElreRel;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorkshopSettlemengtController : MonoBehaviour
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
    public Button GetDiamondButton;
    public Button GetMuiltDiamondButton;
    public Button VideoGetButton;
    public GameObject Finger;
    public Button BackIndexBtn;
    public GameObject GunContainer;
    public Text FailTipText;
    public Text GunName;
    public GameObject Arrow;
    public GameObject ThemeTipsDialog;
    public GameObject RecommendDialog;
    public GameObject AddPowerDialog;
    /// <summary>
    /// Set in Init and used later by the next-level, replay and Play paths, so Init must run before
    /// those buttons are pressed.
    /// </summary>
    private LevelBaseSceneController _sceneController;
    /// <summary>
    /// Filled only by Pass from the config of the level just cleared; it stays 0 if Pass never ran.
    /// </summary>
    private int _diamondAward;
    /// <summary>
    /// Compared with the code passed to the reward callback, so only callbacks carrying this code
    /// grant the multiplied reward.
    /// </summary>
    private string _videoCode = "REWARD_VIDEO_CODE_ID"; // 视频广告_按钮
    private string _fullVideoCode = "FULL_VIDEO_CODE_ID"; // 视频广告_全屏  
    /// <summary>
    /// Set by whichever reward path runs first; both reward methods return early once it is true,
    /// so a screen pays out at most once.
    /// </summary>
    private bool _isGet;
    /// <summary>
    /// Set in Init after the pass branch; checkShowAd and OnClickCloseButton read it to pick which
    /// button or guide step applies.
    /// </summary>
    private bool _isPass;
    public GameObject NewStartDiamond;
    public GameObject NewStartGold;
    public GameObject TargetGold;
    public GameObject DiamondPrefab;
    public GameObject GoldPrefab;
    /// <summary>
    /// Blocks OnClickGetButton while a rewarded video is pending; the video callback or
    /// _getVideoReward sets it back to true.
    /// </summary>
    private bool _canClick = true;
    
    private Task<RewardVideoAd> _loadTask;
    void Start()
    {
        GameConst.Instance.sdkManager.hidebanner();
        GameConst.Instance.sdkManager.showbanner("banner"); 
        InitButton();
        //埋点
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("gametype", "checkpoint_over");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", data);
        GlodLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.gold);
        DiamondLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);
    }

    /// <summary>
    /// Subscribes to the ad manager's reward events; OnDisable removes the same handlers, so a
    /// disabled or destroyed screen no longer receives reward callbacks.
    /// </summary>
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
    /// Called from outside with the game UI; every later step depends on the pass or fail result
    /// and on the level changes made here.
    /// </summary>
    public void Init(LevelBaseUIController workshopGameUI)
    {
        _sceneController = (LevelBaseSceneController)workshopGameUI.SceneController;
        LevelText.text = "第 " + InfoManager.Instance.WorkshopLevel + " 关";
        // A level is cleared when the destroy count reaches the goal, e.g. 10 of 10 passes and 9
        // of 10 fails.
        if (InfoManager.Instance.WorksopDestoryCount >= InfoManager.Instance.WorkshopDestoryGoal)
        {
            AudioManager.Instance.PlayEffect(AudioName.level_success, 1);
            // Reports 1 as the result for a pass, against 0 in the fail branch; both callbacks are
            // empty, so the result of the report is not used.
            GARRIVAN.UnityWrapper.reportEndStage(InfoManager.Instance.WorkshopLevel, 1, 0, 0, 60,(code, msg, jsonData, strData) =>
            {

            }, (code, msg) =>
            {
                
            });
                
            // Pass runs before AddLevel, so the diamond award and the analytics value below use
            // the level just cleared, not the next one.
            Pass();
            var data = new Dictionary<string, string>();
            data.Add("state",
                "user" + StorageManager.Instance.storage.ActiveDay + "_" + StorageManager.Instance.storage.gateLevel);
            AnalysisManager.Instance.TriggerCustomEvent("user_checkpoint_level", data);
            // AddLevel raises gateLevel here, so checkShowAd and _getDiamonReward later see the
            // incremented value.
            AddLevel();
            _isPass = true;
        }
        else
        {
            GARRIVAN.UnityWrapper.reportEndStage(InfoManager.Instance.WorkshopLevel, 0, 0, 0, 60,(code, msg, data, strData) =>
            {

            }, (code, msg) =>
            {
                
            });
            AudioManager.Instance.PlayEffect(AudioName.level_fail, 1);
            Fall();
        }

        // In the first-game tutorial only the single-reward path is offered: the multiplied button
        // is hidden and the finger hint is shown.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GetMuiltDiamondButton.gameObject.SetActive(false);
            Finger.SetActive(true);
            GameConst.Instance.sdkManager.reportUserGuide(4);
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            if (_isPass)
            {
                GameConst.Instance.sdkManager.reportUserGuide(12);
            }
            else
            {
                GameConst.Instance.sdkManager.reportUserGuide(3001);
            }
        }

        // A playLevelCout of -1 is left by OnClickReplayButton during secondGame; resetting it to
        // 0 makes this report happen once.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitLevel && _sceneController.playLevelCout == -1)
        {
            if (_isPass)
            {
                GameConst.Instance.sdkManager.reportUserGuide(3006);
            }
            else
            {
                GameConst.Instance.sdkManager.reportUserGuide(3005);
            }

            _sceneController.playLevelCout = 0;
        }

        // This step change must stay after the fistGame check at the top; moved earlier, that
        // check would see buyGun and skip the finger setup.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
            TutorialStepManager.Instance.lastSceneName = "WorkshopScene";
        }

        // Runs last because it needs both _isPass and the already incremented gateLevel.
        checkShowAd(); //半屏插屏 全屏插屏
    }

    /// <summary>
    /// Builds the failure layout: the award rows and the level tips are hidden, the failure tip and
    /// gun box are shown, and the attack-award row is moved to the pass-award row's position.
    /// </summary>
    private void Fall()
    {
        BackIndexBtn.gameObject.SetActive(true);
        GunContainer.transform.parent.gameObject.SetActive(true);
        FailTipText.gameObject.SetActive(true);
        Arrow.gameObject.SetActive(false);
        PassAwardText.gameObject.transform.parent.gameObject.SetActive(false);
        AttackAwardText.gameObject.transform.parent.gameObject.SetActive(false);
        LevelTips.gameObject.SetActive(false);
        AttackAwardText.gameObject.transform.parent.gameObject.transform.localPosition =
            PassAwardText.gameObject.transform.parent.gameObject.transform.localPosition;
        Crown.SetActive(false);
        AddPowerTips.SetActive(false);
        TitleImage.sprite = FallTitle;
        FailTipText.text = "枪支等级越高过关越容易！";
        // gateLevel was not incremented on failure, so the recommended gun comes from the level
        // that was just failed.
        var gameLevel = ConfigManager.Instance.GetGameLevel(StorageManager.Instance.storage.gateLevel);
        var prefabName = SkinManager.Instance.GetEquipSkinPrefabName(gameLevel.RecommendLevel);
        var prefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabName);
        // Falls back to the Mauser item when no prefab exists under the equipped skin's name.
        prefab = prefab != null ? prefab : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        Instantiate(prefab, GunContainer.transform);
        GunName.text = $"本关推荐等级 LV.{gameLevel.RecommendLevel}";
    }

    /// <summary>
    /// Fills the success layout. The shown gold is WorkshopEarning * 3, the same amount
    /// _getDiamonReward pays; an earning of 100 shows "+300" in NumberFormat form.
    /// </summary>
    private void Pass()
    {
        if (StorageManager.Instance.storage.OpenSkipStep == 0 && StorageManager.Instance.storage.gateLevel >=
            (int) GameConst.Instance.SkipCtrl["checkpoints"])
        {
            TutorialStepManager.Instance.showSkipDialog = true;
        }

        InfoManager.Instance.RestGunInfo();
        GetMuiltDiamondButton.GetComponentInChildren<Text>().text = "领取" + GameConst.Instance.WorkshopEarnMutil + "倍奖励！";
        PassAwardText.text = "+" + EarningsManager.Instance.NumberFormat(InfoManager.Instance.WorkshopEarning * 3);
        TitleImage.sprite = SuccesTitle;
        // A non-null result is the daily task that this pass counted toward, and it is announced
        // as a tip.
        var taskData = TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_train.ToString());
        // Counts passes beyond the premise level; _getDiamonReward reads and resets this counter
        // to space out full-screen ads.
        if (StorageManager.Instance.storage.gateLevel >
            (int) GameConst.Instance.WorkShopFullAd["premise"])
        {
            TutorialStepManager.Instance.PassWorkShopCount++;
        }

        if (taskData != null)
        {
            GloablCanvasManager.Instance.ShowTips("“" + taskData.taskName + "”达成");
        }

        LevelTips.text = "枪支等级越高过关越容易！";
        GetDiamondButton.gameObject.SetActive(true);
        GetMuiltDiamondButton.gameObject.SetActive(true);
        var gameLevel = ConfigManager.Instance.GetGameLevel(StorageManager.Instance.storage.gateLevel);
        // The same diamond amount is written into all four award labels, so the claim buttons and
        // the dialog always show one value.
        _diamondAward = gameLevel.AwardDiamonds;
        AllPassAwardButton.gameObject.GetComponentInChildren<Text>().text = "领取 +" + _diamondAward;
        VideoGetButton.gameObject.GetComponentInChildren<Text>().text = "领取 +" + _diamondAward;
        DialogText.text = "+" + _diamondAward;
        AttackAwardText.text = "+" + _diamondAward;
    }

    /// <summary>
    /// Advances the stored level and clamps it to the config count, e.g. with 50 configs a
    /// gateLevel of 50 becomes 51 and is clamped back to 50.
    /// </summary>
    private void AddLevel()
    {
        StorageManager.Instance.storage.gateLevel++;
        if (StorageManager.Instance.storage.gateLevel >= ConfigManager.Instance.gameLevelConfig.Count)
        {
            StorageManager.Instance.storage.gateLevel = ConfigManager.Instance.gameLevelConfig.Count;
        }

        InfoManager.Instance.WorkshopLevel = StorageManager.Instance.storage.gateLevel;

        // Raises the theme tip flag when the new level equals the fruit theme's unlock level and
        // that theme's own progress is still at level 1.
        if (StorageManager.Instance.storage.gateLevel ==
            ThemeManager.Instance.themeData[GameType.Theme.FruitTheme].UnlockLevel &&
            StorageManager.Instance.storage.themeLevelData[GameType.Theme.FruitTheme].GateLevel == 1)
        {
            TutorialStepManager.Instance.showThemeTipsDialog = true;
        }
    }

    /// <summary>
    /// Sets the slider to count/total and lays out total+1 evenly spaced ticks. With total 5 and a
    /// 500-wide slider the offset is 100, so ticks sit at 0 to 500, each shifted left by half its
    /// width. The labels run from the group's first entry minus 1, e.g. 10 to 15 for a first entry
    /// of 11.
    /// </summary>
    private void InitLevelProgress()
    {
        var count = ConfigManager.Instance.GetLevelIndex() + 1;
        var total = ConfigManager.Instance.gateLevelConfig[StorageManager.Instance.storage.hightGetLevel].Count;
        LevelSlider.value = (float) count / total;
        var offset = LevelSlider.gameObject.GetComponent<RectTransform>().rect.width / total;
        for (int i = 0; i <= total; i++)
        {
            var tick = Instantiate(LevelCoutPrefab, LevelSlider.gameObject.transform);
            var offsetX = offset * i - tick.GetComponent<RectTransform>().rect.width / 2;
            tick.transform.localPosition = new Vector3(tick.transform.localPosition.x + offsetX,
                tick.transform.localPosition.y, tick.transform.localPosition.z);
            tick.GetComponentInChildren<Text>().text = (ConfigManager.Instance.gateLevelConfig[
                           StorageManager.Instance.storage.hightGetLevel][0] + i - 1).ToString();
        }
    }

    /// <summary>
    /// Three buttons share OnClickGetButton and so all go through a rewarded video; only
    /// GetDiamondButton claims the base reward directly. AllPassButton and NextLevelButton share
    /// the next-level handler.
    /// </summary>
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
        GetDiamondButton.onClick.AddListener(_getDiamonReward);
        GetMuiltDiamondButton.onClick.AddListener(OnClickGetButton);
    }
    
    /// <summary>
    /// Two schedules pick the ad: the draw-feed ad is due at gateLevel = start + k*interval (start
    /// 3, interval 2 gives 3, 5, 7), and the half-screen ad follows its own start and interval.
    /// Both intervals are modulo divisors and must be nonzero. The branches do not overlap, so at
    /// most one ad is queued per screen.
    /// </summary>
    private void checkShowAd() {
        var gameover_start = GameConst.Instance.gameover_start;
        var interval = GameConst.Instance.gameover_interval;
        var gateLevel = StorageManager.Instance.storage.gateLevel;

        var hasInteraction = gateLevel >= gameover_start && (gateLevel - gameover_start) % interval == 0;

        var halfscreen_start = GameConst.Instance.halfscreen_gameover_start_level;
        var halfscreen_interval = GameConst.Instance.halfscreen_gameover_interval;
        var hasHalfScreen = gateLevel >= halfscreen_start && (gateLevel - halfscreen_start) % halfscreen_interval == 0;
        // Only the draw-feed ad is due. The continue button (AllPassAwardButton on a pass,
        // BackIndexBtn on a fail) is hidden, shown again after next_button_delayed, and the ad
        // follows after original_ad_delay_time.
        if (hasInteraction && GameConst.Instance.original_ad_show == 1 && !hasHalfScreen) {
            if (_isPass) {
                AllPassAwardButton.gameObject.SetActive(false);
            } else {
                BackIndexBtn.gameObject.SetActive(false);
            }
            Loom.QueueOnMainThreadWithDely(() => {
                // The screen may have closed before the delay ran out.
                if (this == null) return;
                if (_isPass) {
                    AllPassAwardButton.gameObject.SetActive(true);
                } else {
                    BackIndexBtn.gameObject.SetActive(true);
                }
                // Invoke finds the method by its name string, so renaming delayShow stops the ad
                // without any compile error.
                Invoke("delayShow", GameConst.Instance.original_ad_delay_time);
            }, GameConst.Instance.next_button_delayed);
        } else if (hasHalfScreen) {
            if (!hasInteraction || GameConst.Instance.original_ad_show < 1) {
                if (_isPass) {
                    AllPassAwardButton.gameObject.SetActive(false);
                } else {
                    BackIndexBtn.gameObject.SetActive(false);
                }
                Loom.QueueOnMainThreadWithDely(() => {
                    if (this == null) return;
                    if (_isPass) {
                        AllPassAwardButton.gameObject.SetActive(true);
                    } else {
                        BackIndexBtn.gameObject.SetActive(true);
                    }
                    Invoke("delayShowInteraction", GameConst.Instance.halfscreen_gameover_delayed);
                }, GameConst.Instance.next_button_delayed);
            }
        }
        // Both ads are due; halfscreen_first_show equal to 1 picks the half-screen ad, and any
        // other value picks the draw-feed ad.
        if (hasInteraction && GameConst.Instance.original_ad_show == 1 && hasHalfScreen) {
            if (GameConst.Instance.halfscreen_first_show == 1) {
                if (_isPass) {
                    AllPassAwardButton.gameObject.SetActive(false);
                } else {
                    BackIndexBtn.gameObject.SetActive(false);
                }
                Loom.QueueOnMainThreadWithDely(() => {
                    if (this == null) return;
                    if (_isPass) {
                        AllPassAwardButton.gameObject.SetActive(true);
                    } else {
                        BackIndexBtn.gameObject.SetActive(true);
                    }
                    Invoke("delayShowInteraction", GameConst.Instance.halfscreen_gameover_delayed);
                }, GameConst.Instance.next_button_delayed);
            } else {
                if (_isPass) {
                    AllPassAwardButton.gameObject.SetActive(false);
                } else {
                    BackIndexBtn.gameObject.SetActive(false);
                }
                Loom.QueueOnMainThreadWithDely(() => {
                    if (this == null) return;
                    if (_isPass) {
                        AllPassAwardButton.gameObject.SetActive(true);
                    } else {
                        BackIndexBtn.gameObject.SetActive(true);
                    }
                    Invoke("delayShow", GameConst.Instance.original_ad_delay_time);
                }, GameConst.Instance.next_button_delayed);
            }
        }
    }

    private void delayShowInteraction() {
        GameConst.Instance.sdkManager.showInteraction("halfscreen_gameover", null);
    }
    
    private void delayShow() {
        GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", "Mistake");
    }

    /// <summary>
    /// Leaves for the main scene and hides the banner without sending any tutorial report.
    /// </summary>
    private void OnClickBlackMainButton()
    {
        SceneManager.LoadSceneAsync("MainScene");
        GameConst.Instance.sdkManager.hidebanner();
    }

    /// <summary>
    /// Starts the multiplied claim. _canClick drops until the video callback runs, so repeated taps
    /// start only one video. The reward can also arrive through _getVideoReward, and _isGet keeps
    /// it from being paid twice.
    /// </summary>
    private void OnClickGetButton()
    {
        if (_canClick == false || _isGet) {
            return;
        }
        _canClick = false;
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(14);
        }

        GameConst.Instance.sdkManager.showRewardVideo("normal_receive", () => {
            _getMulitDiamonReward();
            _canClick = true;
        });
    }

    /// <summary>
    /// Only events carrying _videoCode pay out, and only when verified; otherwise a "no reward" tip
    /// is shown. _canClick is reset for any code.
    /// </summary>
    private void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum,
        string rewardName) {
        if (code.Equals(_videoCode)) {
            if (verify) {
                _getMulitDiamonReward();
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }

        _canClick = true;
    }
    
    /// <summary>
    /// A matching close event leaves all state unchanged; only the reward paths reset _canClick.
    /// </summary>
    public void _onVideoClose(string code, RewardVideoAd rewardAD) { 
        if (code.Equals(_videoCode)) { 
        }
    }

    /// <summary>
    /// Base claim. A full-screen ad is due when fewer than max have been shown, the cleared level
    /// (gateLevel - 1, because AddLevel already ran) is above premise, and PassWorkShopCount has
    /// reached interval. With max 3, premise 5, interval 2, a count of 1, gateLevel 8 and 2 passes,
    /// the ad shows and the pass counter resets.
    /// </summary>
    private void _getDiamonReward()
    {
        if (_isGet)
        {
            return;
        }
        _isGet = true;

        if (StorageManager.Instance.storage.WorkShopFullAdCount <
            (int)GameConst.Instance.WorkShopFullAd["max"] && StorageManager.Instance.storage.gateLevel - 1 >
            (int)GameConst.Instance.WorkShopFullAd["premise"] &&
            TutorialStepManager.Instance.PassWorkShopCount >=
            (int)GameConst.Instance.WorkShopFullAd["interval"])
        {
            TutorialStepManager.Instance.PassWorkShopCount = 0;
            StorageManager.Instance.storage.WorkShopFullAdCount++;
            // The counters above change even when AuditStatus is not 0; only the ad call itself is
            // skipped.
            if (ConfigManager.Instance.AuditStatus == 0)
            {
                _showFullAd();
            }
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.buyGun)
        {
            GameConst.Instance.sdkManager.reportUserGuide(5);
        }

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(13);
        }

        AudioManager.Instance.PlayEffect(AudioName.get_reward, 1);
        // Pays the base amounts shown by Pass: _diamondAward diamonds and three times the workshop
        // earning in gold.
        StorageManager.Instance.storage.diamond += _diamondAward;
        StorageManager.Instance.storage.gold += InfoManager.Instance.WorkshopEarning * 3;
        DiamondLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);
        GlodLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.gold);
        PlayAni();
    }

    /// <summary>
    /// Multiplied claim: an award of 20 diamonds, an earning of 100 and a multiplier of 3 pay 60
    /// diamonds and 900 gold.
    /// </summary>
    private void _getMulitDiamonReward()
    {
        if (_isGet)
        {
            return;
        }

        _isGet = true;
        AudioManager.Instance.PlayEffect(AudioName.get_reward, 1);
        StorageManager.Instance.storage.diamond += _diamondAward * GameConst.Instance.WorkshopEarnMutil;
        StorageManager.Instance.storage.gold += InfoManager.Instance.WorkshopEarning * 3 *
                                                GameConst.Instance.WorkshopEarnMutil;
        DiamondLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.diamond);
        GlodLabel.text = EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.gold);
        PlayAni();
    }

    /// <summary>
    /// The completion callback is empty, so nothing waits for the full-screen ad to end.
    /// </summary>
    private void _showFullAd()
    {
        GameConst.Instance.sdkManager.showFullScreenVideoAd("", () => { });
    }

    /// <summary>
    /// Spawns one gold and one diamond icon. Each grows to 1.5x over 0.3s, then moves and shrinks
    /// back over another 0.3s and is destroyed. The diamond flies to StartDiamond and the gold to
    /// TargetGold. The null check matters because Loom calls this after a delay.
    /// </summary>
    private void PlayResetAni()
    {
        if (this == null)
        {
            return;
        }

        //创建特效
        var gold = Instantiate(GoldPrefab, this.transform);
        gold.transform.position = NewStartGold.transform.position;

        var diamond = Instantiate(DiamondPrefab, this.transform);
        diamond.transform.position = NewStartDiamond.transform.position;

        diamond.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            diamond.transform.DOMove(StartDiamond.transform.position, 0.3f).SetEase(Ease.Linear);
            diamond.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(diamond);
            });
        });

        gold.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            gold.transform.DOMove(TargetGold.transform.position, 0.3f).SetEase(Ease.Linear);
            gold.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(gold);
            });
        });
    }

    /// <summary>
    /// Disables both claim buttons and queues five bursts at 0, 0.1, ... 0.4s. Each burst lasts
    /// about 0.6s, so the last one ends near 1.0s, before MainScene loads at 1.2s.
    /// </summary>
    private void PlayAni()
    {
        GetMuiltDiamondButton.interactable = false;
        GetDiamondButton.interactable = false;
        for (int i = 0; i < 5; i++)
        {
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (this != null)
                {
                    PlayResetAni();
                }
            }, 0.1f * i);
        }

        Loom.QueueOnMainThreadWithDely(() =>
        {
            SceneManager.LoadSceneAsync("MainScene");
            GameConst.Instance.sdkManager.hidebanner();
        }, 1.2f);
    }

    /// <summary>
    /// Closes the diamond dialog, plays the effect on the diamond icon and swaps the award buttons'
    /// container for the next-level button.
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
    /// When the recommended level exceeds the selected gun's level by at least OffestLevel, the
    /// recommend dialog opens instead, while try-outs remain (e.g. recommended 8, gun 5, offset 3).
    /// This screen is hidden, not destroyed, and is handed to the dialog with the scene controller.
    /// </summary>
    private void OnClickNextLevelButton()
    {
        var gameLevel = ConfigManager.Instance.GetGameLevel(StorageManager.Instance.storage.gateLevel);
        if (gameLevel.RecommendLevel - InfoManager.Instance.currentSelectGunLevel >= GameConst.Instance.OffestLevel &&
            StorageManager.Instance.storage.TryOutGunCount < GameConst.Instance.TryOutGunCount)
        {
            gameObject.SetActive(false);
            var dialog = Instantiate(RecommendDialog, gameObject.transform.parent)
                .GetComponent<RecommendDialogController>();
            dialog.Init(gameObject, _sceneController);
            return;
        }
        _sceneController.NextLevelReporte();
        Play();        
    }

    /// <summary>
    /// Spends one power point and starts the level; with 0 power it only shows a tip, and opens the
    /// add-power dialog when PowerAddCout is nonzero. Destroying this screen on success runs
    /// OnDestroy and its tutorial change.
    /// </summary>
    private void Play()
    {
        if (StorageManager.Instance.storage.power - 1 < 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            if (GameConst.Instance.PowerAddCout != 0)
            {
                Instantiate(AddPowerDialog, gameObject.transform.parent);
                return;
            }
        }
        else
        {
            StorageManager.Instance.storage.power -= 1;
            _sceneController.StartGame();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// During secondGame, marks playLevelCout as -1. Once Play destroys this screen, OnDestroy
    /// moves the step to waitLevel, so the next Init finding both reports the guide step once.
    /// </summary>
    private void OnClickReplayButton()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(3003);
            _sceneController.playLevelCout = -1;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("gametype", "checkpoint_again");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", data);
        Play();
    }

    /// <summary>
    /// In secondGame, reports guide step 15 after a pass or 3002 after a fail, then returns to the
    /// main scene.
    /// </summary>
    private void OnClickCloseButton()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            if (_isPass)
            {
                GameConst.Instance.sdkManager.reportUserGuide(15);
            }
            else
            {
                GameConst.Instance.sdkManager.reportUserGuide(3002);
            }
        }

        SceneManager.LoadSceneAsync("MainScene");
        GameConst.Instance.sdkManager.hidebanner();
    }

    /// <summary>
    /// Grows StartDiamond over 0.5s, then moves it to TargetDiamond while shrinking over another
    /// 0.5s, destroys it and shows TargetDiamond in its place.
    /// </summary>
    private void PlayDiamondAni()
    {
        StartDiamond.SetActive(true);
        StartDiamond.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            StartDiamond.transform.DOMove(TargetDiamond.transform.position, 0.5f).SetEase(Ease.Linear);
            StartDiamond.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(StartDiamond);
                TargetDiamond.SetActive(true);
            });
        });
    }

    /// <summary>
    /// The effect is made a child of the diamond icon, so it follows the icon's position.
    /// </summary>
    private void ShowDiamondEffect()
    {
        Instantiate(DiamondEffect, DiamondIcon.transform);
    }
    /// <summary>
    /// Leaving the screen during secondGame moves the tutorial to waitLevel; Init handles the
    /// earlier fistGame to buyGun step.
    /// </summary>
    private void OnDestroy()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.waitLevel;
            TutorialStepManager.Instance.lastSceneName = "WorkshopScene";
        }
    }
}
