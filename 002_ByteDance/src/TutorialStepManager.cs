/*
 * Keeps tutorial and dialog state for the session in a lazily created singleton: flags and
 * counters other code reads and sets. It also holds the pending task dialog data written by
 * TaskManager and ThemeManager. Only tutorialStep is kept in the save, written through on every
 * set.
 */
using UnityEngine;
using static GameType;

public class TutorialStepManager
{
    static TutorialStepManager _instance;

    private TutorialStep _tutorialStep;

    public string lastSceneName = "";

    /// <summary>
    /// 購買枪支次數
    /// </summary>
    private int _buyGunCount = 0;

    /// <summary>
    /// 收購次數
    /// </summary>
    public int playWorkShopCount = 0;
    public int playTranCount = 0;
    public bool showHelpDialog = false;
    public bool showTaksDialog = false;

    public bool showThemeTipsDialog = false;

    /// <summary>
    /// The task whose completion dialog is pending, set together with taskType and showTaksDialog.
    /// </summary>
    public TaskData taskData;

    public TaskType taskType;
    private TutorialController _tutorialController;

    public int PassWorkShopCount = 0;

    public int PassTrainCount = 0;

    public int PassWorkShopAutoCount = 0;

    public int PassTrainAutoCount = 0;

    public int PassThemeAutoCount = 0;

    public bool showSkipDialog = false;

    public bool showSignDialog = true;

    public bool firstShowOfflineDialog = true;

    public bool showNovicesRewardTipDialog = true;

    /// <summary>
    /// Write-only. The tutorialStep setter uses it to refresh the step UI.
    /// </summary>
    public TutorialController tutorialController
    {
        set {
            _tutorialController = value;
        }
    }

    public int buyGunCount
    {
        get { return this._buyGunCount; }
        set { this._buyGunCount = value; }
    }
    public bool showTrainTip
    {
        get { return this._showTrainTip; }
        set { this._showTrainTip = value; }
    }
    public bool showRecruitTip
    {
        get { return this._showRecruitTip; }
        set { this._showRecruitTip = value; }
    }

    public LastShowTips lastShowTips
    {
        get { return this._lastShowTips; }
        set { this._lastShowTips = value; }
    }
    
    public static TutorialStepManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialStepManager();
            }
            return _instance;
        }
    }

    public TutorialStep tutorialStep
    {
        get { return _tutorialStep; }
        // Writes through to StorageManager's save, so storage must exist before the first set.
        // Then asks the attached controller, if any, to choose its step UI.
        set {
            _tutorialStep = value;
            StorageManager.Instance.storage.tutorialStep = _tutorialStep;
            if(_tutorialController)
            {
                _tutorialController.ChoseStepUI();
            }
            Debug.Log("步驟：" + _tutorialStep.ToString());
        }
    }

    private LastShowTips _lastShowTips;
    private bool _showTrainTip;
    private bool _showRecruitTip;
}
