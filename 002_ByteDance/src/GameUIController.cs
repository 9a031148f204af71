/*
 * In-game HUD that mirrors the scene controller's state. Start shows a banner and hooks up the
 * reload and pause buttons. SetupGunUI reads the equipped weapon's ammo, fire mode and aim prefab,
 * and subscribes to its shot and reload events. Update redraws the fire trigger each frame from
 * the action trigger. The scene controller calls back into this class for the timer label, the
 * countdown tips and the settlement and revive dialogs, while subclasses fill in the empty virtual
 * hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class GameUIController : MonoBehaviour
{
    #region Properties
    public Button ReloadButton;
    public Button PauseButton;
    public GameObject PauseDialog;
    public GameSceneController SceneController;
    public TextMeshProUGUI CurrentAmmonLabel;
    public TextMeshProUGUI StoreAmmonLabel;
    public Text RemainTimeLabel;
    public GameObject ReloadNotifyPanel;
    public ShotLoadingController LoadingController;
    public GameObject SemiTrigger;
    public GameObject SemiFireObject;
    public GameObject SemiFiringObject;
    public GameObject AutoTrigger;
    public Slider AutoFireSlider;
    public Transform Gun2DShowArea;
    public GameObject Aim;
    public GameObject CountDownTips;
    private bool _canCountDown = true;
    private GameObject _countDownTips;
    public GameObject AutoTips;
    private Tween _tween;
    private Vector3 _scaleTraget;


    public GameObject RebronDialog;
    #endregion

    protected virtual void Start()
    {
        // OnDestroy hides the banner again, so it stays up for as long as this HUD exists.
        GameConst.Instance.sdkManager.showbanner("banner");

        //放大倍数
        _scaleTraget = InfoManager.Instance.AimScaleRate * new Vector3(1.2f, 1.2f, 1.2f);

        ReloadButton.onClick.AddListener(delegate()
        {
            // Reloading is ignored while paused.
            if (SceneController.GamePause)
            {
                return;
            }

            SceneController.PlayerCharator.Reload();
        });

        PauseButton.onClick.AddListener(delegate()
        {
            _clickPauseButton();
        });
    }

    private void OnDestroy() {
        GameConst.Instance.sdkManager.hidebanner();
    }

    private void _clickPauseButton()
    {
        // Pause is toggled, which sets Time.timeScale, before the pause dialog opens and is given
        // the scene controller.
        SceneController.GamePause = !SceneController.GamePause; 
        GameObject go = Instantiate(PauseDialog, transform); 
        PauseDialogController controller = go.GetComponent<PauseDialogController>();
        controller.Init(SceneController);
    }

    public virtual void SetupGunUI()
    {
        WeaponController controller = SceneController.PlayerCharator.WeaponController;
        CurrentAmmonLabel.text = controller.CurrentBullet.ToString();
        StoreAmmonLabel.text = controller.StoreBulletNum.ToString();

        // Both events refresh the magazine count label; the store count is written only here.
        controller.ShotAction += UpdateCurrentAmmonCount;
        controller.ReloadAction += UpdateCurrentAmmonCount;

        // Semi-auto guns show the tap trigger, and other guns show the auto trigger.
        SemiTrigger.SetActive(controller.Semi);
        AutoTrigger.SetActive(!controller.Semi);

        if (controller.Semi)
        {
            SemiFireObject.SetActive(true);
            SemiFiringObject.SetActive(false);
        }
        else
        {
            // The auto-fire tip is shown except during the train-model tutorial step.
            if (TutorialStepManager.Instance.tutorialStep != GameType.TutorialStep.unlockTrainModel)
            {
                AutoTips.SetActive(true);
            }
        }

        // 创建图标
        for (int i = 0; i < Gun2DShowArea.childCount; i++)
        {
            Destroy(Gun2DShowArea.GetChild(i).gameObject);
        }
        for (int i = 0; i < Aim.transform.childCount; i++)
        {
            Destroy(Aim.transform.GetChild(i).gameObject);
        }

        GameObject gunIConPrefab = ResourceManager.Instance.LoadResource("FastBuyButtonItem/" + InfoManager.Instance.CurrentSelectGun);
        // If no fast-buy icon exists for the selected gun, the Mauser shop icon is used instead.
        gunIConPrefab = gunIConPrefab == null ? ResourceManager.Instance.LoadResource("ShopGunItem/Mauser") : gunIConPrefab;
            
        Instantiate(gunIConPrefab).transform.SetParent(Gun2DShowArea, false);
        GameObject aim = Instantiate(controller.AimObject);
        aim.transform.SetParent(Aim.transform, false);
        aim.transform.localPosition = Vector3.zero;
    }

    public void PlayAimAnimation()
    {
        // Starts from scale 1, with the last pulse killed, so quick repeated shots restart the
        // pulse instead of stacking.
        Aim.transform.DOKill();
        Aim.transform.localScale = new Vector3(1 ,1, 1);
        // The aim scales up to InfoManager.AimScaleRate times 1.2 in 0.1 seconds, then back to 1
        // in 0.05 seconds.
        _tween = Aim.transform.DOScale(_scaleTraget, 0.1f).OnComplete(delegate(){
            Aim.transform.DOScale(new Vector3(1 ,1, 1), 0.05f);
        });
    }

    public void UpdateCurrentAmmonCount()
    {
        // The update is skipped if the weapon controller has been destroyed.
        if (SceneController.PlayerCharator.WeaponController)
        {
           CurrentAmmonLabel.text = SceneController.PlayerCharator.WeaponController.CurrentBullet.ToString();            
        }
    }

    public virtual void UpdateNoHitNotify(RaycastHit hit)
    {

    }

    public virtual void UpdateTargetHitNoitfy(TargetObjectType type, int ring, RaycastHit hit)
    {

    }

    public virtual void UpdateScore()
    {
        
    }

    public void UpdateTimeoutLable(int remainSecond)
    {
        // Negative seconds are shown as zero: 75 gives "01:15" and -2 gives "00:00".
        if (remainSecond < 0)
        {
            remainSecond = 0;
        }
        int minutes = remainSecond / 60;
        int seconds = remainSecond % 60;
        RemainTimeLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    public void ShowCountDownTips()
    {
        // Only one tips object exists until DestoryCountDownTips allows creation again, so calling
        // this on every tick in the last three seconds creates it once.
        if (_canCountDown)
        {
            _countDownTips = Instantiate(CountDownTips, transform);
            _canCountDown = false;
        }
    }

    public void DestoryCountDownTips()
    {
        if (_countDownTips)
        {
            Destroy(_countDownTips);
        }
        // Creation is allowed again even when no tips object exists, as at the start of each round
        // or after a revive.
        _canCountDown = true;
    }

    public void ShowReloadNotify()
    {
        LoadingController.ResetPanel();
        ReloadNotifyPanel.SetActive(true);
    }

    public void HideReloadNotify()
    {
    }

    protected virtual void Update()
    {
        if (SceneController.PlayerCharator.WeaponController.Semi)
        {
            if (SceneController.ActionTrigger.GetFire())
            {
                SemiFireObject.SetActive(false);
                SemiFiringObject.SetActive(true);
            }
            else
            {
                SemiFireObject.SetActive(true);
                SemiFiringObject.SetActive(false);
            }
        }
        else
        {
            // The slider is drawn inverted, so a drag factor of 0.25 gives a value of 0.75.
            AutoFireSlider.value = 1 - SceneController.ActionTrigger.GetFireDragFactor();
        }
    }

    public virtual void ResetText()
    {

    }

    public virtual void OpenSettlementDialog()
    {

    }

    public virtual void OpenRebronDialog()
    {
        GameObject go = Instantiate(RebronDialog, transform);
        RebronDialogController controller = go.GetComponent<RebronDialogController>();
        // The scene controller must be a LevelBaseSceneController for this cast to succeed.
        controller.Init((LevelBaseSceneController)SceneController);
    }

    public virtual void HideTutorialUI(){

    }
}
