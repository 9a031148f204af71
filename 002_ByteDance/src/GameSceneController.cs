/*
 * Runs a timed shooting round. Awake links the player character to this scene, equips the selected
 * gun and calls StartGame, which resets the timer and UI. Update advances a clock once per second
 * while the game is started and not paused; it drives the countdown label, the warning sound and
 * the countdown tips, and it ends the round when time runs out. OnGameEnd stops the round once and
 * opens the settlement dialog after a delay. Reborn resumes play with 15 seconds given back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneController : MonoBehaviour
{
    #region Properties
    public GameObject TargetArea;
    public GameObject Charator;
    public ActionTriggerController ActionTrigger;
    public GameUIController UIController;
    /// <summary>
    /// Round length in seconds, used by Update and Reborn to compute the remaining time.
    /// </summary>
    public int Timeout = 60;
    private int _playCount = 0;

    private float _lastCountingTime = 0f;
    private float _countingTime = 0f;

    private GameObject _currentTarget;
    private PlayerCharatorController _playerCharator;
    private bool _isPlayLoopEffect = false;

    private bool _twentySecond = false;
    private bool _fortySecond = false;

    protected bool _isReborn = false;

    protected GameObject CurrentTarget
    {
        get {return _currentTarget;}
        set{ _currentTarget = value;}
    }

    public PlayerCharatorController PlayerCharator
    {
        get{ return _playerCharator; }
    }

    bool _gamePause = false;
    /// <summary>
    /// Pausing sets Unity's global time scale to 0, not only this round's, and unpausing always
    /// sets it to 1.
    /// </summary>
    public bool GamePause
    {
        get {return _gamePause;}
        set {
            _gamePause = value;
            if (_gamePause)
            {
                Time.timeScale = 0;
            }
            else
            {
                 Time.timeScale = 1;
            }
        }
    }

    private bool _gameStart = false;

    public bool GameStart
    {
        get {return _gameStart;}
        protected set {_gameStart = value;}
    }
    #endregion 

    public virtual TargetController getAimmingCurrentTarget()
    {
        if (_currentTarget == null)
        {
            return null;
        }
        return _currentTarget.GetComponent<TargetController>();
    }

    protected virtual void Awake()
    {
        _playerCharator = Charator.GetComponent<PlayerCharatorController>();
        _playerCharator.Init(this);

        //装备当前枪支
        PlayerCharator.SetupWeapon(InfoManager.Instance.CurrentSelectGun, InfoManager.Instance.currentSelectGunLevel);

        StartGame();
    }

    public virtual void StartGame()
    {
        _isReborn = false;
        UIController.DestoryCountDownTips();

        // _playCount counts StartGame calls; tutorial UI is hidden from the second round on.
        _playCount++;
        _lastCountingTime = 0;
        _countingTime = 0;
        GamePause = false;

        // In the first-game tutorial the countdown is neither shown nor run, and Update skips its
        // ticks for this step too.
        if (TutorialStepManager.Instance.tutorialStep != GameType.TutorialStep.fistGame)
        {
            UIController.UpdateTimeoutLable(Timeout);
        }
        else
        {
            UIController.RemainTimeLabel.fontSize = 70;
        }
        PlayerCharator.WeaponController.ReloadComplete(true);//重置因为堆签到入射开火设置得值
        PlayerCharator.isFirstFire = true;
        _gameStart = true;
        
        _isPlayLoopEffect = false;

        AudioManager.Instance.StopLoopEffect();

        if(_playCount != 1)
        {
            UIController.HideTutorialUI();
        }        
    }

    

    private void Start()
    {
        PreWarmEffect();
    }

    public void PreWarmEffect()
    {
        _playerCharator.WeaponController.PrewarmGunEffect();
    }

    protected virtual void Update()
    {
        if (GamePause || !GameStart)
        {
            return;
        }

        // This ticks at most once per frame, after at least one second has passed. With Timeout 60
        // and 59.2 seconds counted, remainSecond is ceil(0.8) = 1.
        _countingTime += Time.deltaTime;
        if (_countingTime - _lastCountingTime >= 1 && TutorialStepManager.Instance.tutorialStep != GameType.TutorialStep.fistGame)
        {
            _lastCountingTime = _countingTime;
            int remainSecond = Mathf.CeilToInt(Timeout - _countingTime);
            UIController.UpdateTimeoutLable(remainSecond);
            if (remainSecond <= 0)
            {
                // OnGameEnd clears GameStart, so later frames return early and the loss is
                // reported once.
                OnGameEnd(false);
            }

            if(remainSecond <= 5 && !_isPlayLoopEffect)
            {
                _isPlayLoopEffect = true;
                AudioManager.Instance.PlayLoopEffect(AudioName.no_time_warning, 1);
            }

            if(remainSecond <= 3)
            {
                UIController.ShowCountDownTips();
            }
           
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
            {
                // Guide reports 103 and 104 each fire once, after 20 and 40 seconds have passed,
                // during the train-model tutorial step.
                if (!_twentySecond && (Timeout - remainSecond) >= 20)
                {
                    _twentySecond = true;
                    GameConst.Instance.sdkManager.reportUserGuide(103);
                }

                if (!_fortySecond && (Timeout - remainSecond) >= 40) {
                    _fortySecond = true;
                    GameConst.Instance.sdkManager.reportUserGuide(104);
                }
            }
        }
    }

    protected virtual void OnGameEnd(bool succes)
    {
        // This guard makes a second end call, such as time running out after a win, do nothing.
        if (!GameStart)
        {
            return;
        }

        GameStart = false;
        AudioManager.Instance.StopLoopEffect();
        // The dialog opens after a delay of 1, and it is skipped if the UI controller has been
        // destroyed by then.
        Loom.QueueOnMainThreadWithDely(() =>{
            if(UIController)
            {
                UIController.OpenSettlementDialog();
            }
        }, 1);
    }

    public virtual void Reborn()
    {
        _gameStart = true;
        _isReborn = true;
        // This gives back 15 seconds: 60 counted out of 60 becomes 45, so the label shows 15.
        // Resetting _lastCountingTime makes the next Update tick at once.
        _countingTime -= 15;
        _lastCountingTime = 0;
        // The time warning and the countdown tips come again before the second end.
        _isPlayLoopEffect = false;
        UIController.DestoryCountDownTips();
        int remainSecond = Mathf.CeilToInt(Timeout - _countingTime);
        UIController.UpdateTimeoutLable(remainSecond);
    }

    private void OnDestroy() 
    {
        AudioManager.Instance.StopLoopEffect();
    }

    public virtual void ReplayReporte()
    {
        
    }
    
    public virtual void NextLevelReporte()
    {

    }
}
