/*
 * Drives a first-person shooter rig. It turns the view within a pitch window, swaps in a weapon
 * prefab and wires up its shot events. Every frame it steers the rig toward the scene's current
 * target, applies spring-based camera recoil and fires according to the weapon's semi or burst
 * mode. Init must supply the scene controller, and SetupWeapon must run before Update does
 * anything, because Update returns while no weapon controller exists. The ShotAction handler that
 * SetupWeapon installs shares _recoilFactor, _shoot, _shootTime and _shootCount with Update, which
 * refreshes the recoil factor and times out the tutorial rapid-fire window.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerCharatorController : MonoBehaviour
{
    public Camera Eye;

    public Transform Weapon;

    private WeaponController _weaponController;

    public WeaponController WeaponController
    {
        get { return _weaponController; }
    }


    public GameSceneController SceneController
    {
        get { return _sceneController; }
    }

    private GameSceneController _sceneController;


    /// <summary>
    /// Pitch limits in eulerAngles form: 35 is 35 degrees down and 325 is 35 degrees up, so MoveEye
    /// keeps the view within about 35 degrees of level either way.
    /// </summary>
    float _minCameraXRotation = 35f;
    float _maxCameraXRotation = 325f;

    /// <summary>
    /// Random wobble added to the aim rotation. It is rerolled at most once per second, timed by
    /// _lastOffsetResetTime.
    /// </summary>
    Vector3 _aimLocationOffset;

    float _lastOffsetResetTime;

    public void Init(GameSceneController sceneController)
    {
        _sceneController = sceneController;
    }

    /// <summary>
    /// True after a frame that pulled the rig straight toward the target. On the next frame it
    /// selects the tighter centring threshold.
    /// </summary>
    bool _aimedTarget = false;
    /// <summary>
    /// Starts at the most negative float so the first shot always passes the fire-delay check.
    /// </summary>
    float _lastFireTime = -float.MaxValue;

    string _weaponName = "";

    GunInfomation _currentGunInfo;

    public GunInfomation CurrentGunInfo
    {
        get
        {
            return _currentGunInfo;
        }
    }

    private float _recoilFactor = 1f;

   public float RecoilFactor
    {
        get
        {
            return _recoilFactor;
        }
        set
        {
            _recoilFactor = value;
        }
    }

    /// <summary>
    /// _autoFire arms a burst on press, and _autoFireCount counts its shots against AutoShotTime.
    /// </summary>
    private bool _autoFire = false;
    private int _autoFireCount = 0;

    /// <summary>
    /// Cleared by the first shot handled after it is set. The public setter lets callers re-arm the
    /// one-time tutorial reports.
    /// </summary>
    private bool _isFirstFire = true;

    public bool isFirstFire
    { get
        {
            return _isFirstFire;
        }
        set
        {
            _isFirstFire = value;
        }
    }

    /// <summary>
    /// Last rotation toward a visible target. While no target is shown, the rig wobbles around this
    /// instead.
    /// </summary>
    Quaternion _lastAimingRoation;

    void Awake()
    {
        _lastAimingRoation = transform.rotation;
    }
    public void MoveEye(float deltax,float deltay)
    {
        Vector3 p = transform.eulerAngles;
        p.x += deltax;
        p.y += deltay;
        // eulerAngles reads back in [0,360), so pitch below level is 0 to 90 and pitch above level
        // is 270 to 360; each check clamps only within its own half. Example: 20 + 30 = 50 falls
        // in (35,90) and becomes 35.
        if (p.x > _minCameraXRotation && p.x < 90)
            p.x = _minCameraXRotation;
        if (p.x < _maxCameraXRotation && p.x > 270)
            p.x = _maxCameraXRotation;
        transform.eulerAngles = p;    
    }

    SpringEulerAngle _cameraRecoil;

    public void Reload()
    {
        if (_weaponController)
        {
            _weaponController.Reload();
        }
    }

    /// <summary>
    /// Tutorial rapid-fire window. The shot handler counts shots and opens the window; Update
    /// advances _shootTime and clears all three after one second.
    /// </summary>
    float _shootTime = 0;
    private bool _shoot = false;
    private int _shootCount = 0;

    public void SetupWeapon(string weaponName, int level)
    {
        // A repeated name returns early, so a new level with the same weapon leaves damage, recoil
        // spring and handlers unchanged.
        if (_weaponName == weaponName)
        {
            return;
        }
        _weaponName = weaponName;
        int childCount = Weapon.transform.childCount;
        // Destroy is deferred to the end of the frame, so the children keep their indices and
        // looping up to the saved count reaches each old weapon.
        for (int i = 0; i < childCount; i++)
        {
            GameObject.Destroy(Weapon.GetChild(i).gameObject);
        }
        GameObject weaponObject = GameObject.Instantiate(ResourceManager.Instance.LoadResource(string.Format("Weapon/{0}", weaponName)));
        // worldPositionStays false keeps the prefab's local pose relative to the Weapon mount.
        weaponObject.transform.SetParent(Weapon, false);
        _weaponController = weaponObject.GetComponent<WeaponController>();
        _weaponController.Init(this);
        Debug.Log("Setup Eye: " + Eye.GetInstanceID());
        try
        {
            // If the config lookup throws, the exception is swallowed and the previous damage and
            // gun info remain.
            GunInfomation info = ConfigManager.Instance.GetGunInfomationConfig(level);

            _weaponController.WeaponDamage = info.SingleRayDamage;
            _currentGunInfo = info;

        }
        catch(System.Exception e)
        {

        }
        // A fresh spring is built for each weapon, tuned by that weapon's damping and frequency;
        // Update steps it and reads its value.
        _cameraRecoil = new SpringEulerAngle(_weaponController.SpringDamp, _weaponController.SpringFrequence);
        // Per shot: plays the aim animation and kicks the spring by RecoilY upward and a random
        // yaw within plus or minus RecoilX, both scaled by _recoilFactor. For example, RecoilY 2
        // with factor 0.5 gives -1 degree of pitch. It then vibrates if enabled and does tutorial
        // bookkeeping.
        _weaponController.ShotAction += () => { this._sceneController.UIController.PlayAimAnimation(); _cameraRecoil.value = new Vector3(-_weaponController.RecoilY * _recoilFactor, UnityEngine.Random.Range(-_weaponController.RecoilX * _recoilFactor, _weaponController.RecoilX * _recoilFactor), 0); if(AudioManager.Instance.VibrateStatus) Handheld.Vibrate();
            if (_sceneController.GetType() == typeof(WorkshopSceneController))
            {
                if (TutorialStepManager.Instance.tutorialStep >= GameType.TutorialStep.secondGame && StorageManager.Instance.storage.level <= 5)
                {
                    _shootCount++;
                    if (!_shoot)
                    {
                        _shoot = true;
                    }
                    // Three shots counted within one second of the first hide the rapid-fire
                    // tutorial prompt, provided at least one Update has advanced _shootTime.
                    if (_shoot && _shootTime > 0 && _shootTime < 1 && _shootCount >= 3)
                    {
                        ((_sceneController as WorkshopSceneController).UIController as WorkshopGameUIController).DartleTutorialUI.SetActive(false);
                    }
                }
            }

            // Tutorial reports run once, on the first shot after the flag is set. Which report is
            // sent depends on the scene type and the tutorial step.
            if (_isFirstFire)
            {
                _isFirstFire = false;
                if (_sceneController.GetType() == typeof(WorkshopSceneController))
                {
                    if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(3);
                    }
                    if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(11);
                        (_sceneController as WorkshopSceneController).isTutorial = false;
                    }
                    if(TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitLevel && (_sceneController as WorkshopSceneController).playLevelCout == -1)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(3004);
                    }
                }
                if (_sceneController.GetType() == typeof(TrainingSceneController))
                {
                    if(TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
                    {
                        _sceneController.UIController.HideTutorialUI();
                        _sceneController.UIController.AutoTips.SetActive(true);
                        GameConst.Instance.sdkManager.reportUserGuide(102);
                    }
                }
            }
        };
        _sceneController.UIController.SetupGunUI();
        // Reloads automatically once a completed shot leaves the magazine empty.
        _weaponController.ShotCompleteAction += () => { if (_weaponController.CurrentBullet <= 0) Reload(); };
    }



    void Update()
    {
        // Nothing runs until a weapon is set up, and pausing freezes aiming, recoil, firing and
        // the tutorial timer.
        if (!_weaponController)
            return;

        if (_sceneController.GamePause)
            return;

        // One-second window started by the first counted shot. Afterwards the counters reset, so
        // the next shot starts a new window.
        if (_shoot)
        {
            _shootTime += Time.deltaTime;
            if(_shootTime>=1)
            {
                _shoot = false;
                _shootTime = 0;
                _shootCount = 0;
            }
        }

        // Only a target whose Showed flag is set is tracked; otherwise the rig wobbles around the
        // last aim rotation.
        var target = _sceneController.getAimmingCurrentTarget();
        if(target != null && target.Showed)
        {

            Quaternion expectRotation = Quaternion.LookRotation(target.AimLocation.transform.position - Eye.transform.position, target.transform.up);

            Vector3 targetScreenPos = Eye.WorldToScreenPoint(target.AimLocation.transform.position);
            Vector2 halfScreen = new Vector2(Screen.width / 2, Screen.height / 2);
            // The horizontal pixel distance of the target's aim point from screen centre decides
            // which mode runs.
            var deltax = Mathf.Abs(targetScreenPos.x - halfScreen.x);
            
            //在瞄准范围外
            if(!_aimedTarget)
            {
                // The near window is Screen.width divided by a random float between the target's
                // offsets; for example, 1080 / 20..25 gives 43.2 to 54 pixels. Inside it the rig
                // wobbles around the target at ShakingSpeed. Outside it the rig pulls straight in
                // at AimmingSpeed and sets _aimedTarget.
                if(deltax < Screen.width / Random.Range(target.AimmingMinOffset, target.AimmingMaxOffset))
                {
                    _aimedTarget = false;
                    if(Time.time - _lastOffsetResetTime > 1f)
                    {
                        _aimLocationOffset = new Vector3(Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), 0);
                        _lastOffsetResetTime = Time.time;
                    }
                    // Each frame moves a fixed fraction of the remaining angle toward the target
                    // rotation plus the wobble offset.
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(expectRotation.eulerAngles + _aimLocationOffset), _weaponController.ShakingSpeed);
                }
                else
                {
                    _aimedTarget = true;
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, expectRotation, _weaponController.AimmingSpeed);
                }
            }
            else
            {
                // Once pulling in, the threshold tightens. The integer division 1080 / 150..199
                // gives 7 down to 5 pixels, so the rig keeps pulling until nearly centred before
                // it wobbles again.
                if(deltax < Screen.width / Random.Range(150, 200))
                {
                    _aimedTarget = false;
                    if (Time.time - _lastOffsetResetTime > 1f)
                    {
                        _aimLocationOffset = new Vector3(Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), 0);
                        _lastOffsetResetTime = Time.time;
                    }
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(expectRotation.eulerAngles + _aimLocationOffset), _weaponController.ShakingSpeed);
                }
                else
                {
                    _aimedTarget = true;
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, expectRotation, _weaponController.AimmingSpeed);
                }
            }

            // Remembered so the no-target branch keeps wobbling around where the rig last aimed.
            _lastAimingRoation = expectRotation;
        }
        else
        {
            _aimedTarget = false;
            if (Time.time - _lastOffsetResetTime > 1f)
            {
                _aimLocationOffset = new Vector3(Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), Random.Range(-_weaponController.AimmingOffset, _weaponController.AimmingOffset), 0);
                _lastOffsetResetTime = Time.time;
            }
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(_lastAimingRoation.eulerAngles + _aimLocationOffset), _weaponController.ShakingSpeed);
        }

        if(_cameraRecoil!= null)
        {  
            // Steps the spring with zero as its target. The Eye then eases toward the spring's
            // current value, using RecoilSpeed while the weapon is shooting and RecoverRecoilSpeed
            // otherwise.
            _cameraRecoil.Update(Time.deltaTime, Vector3.zero);
            if (_weaponController.Shotting)
            {
                Eye.transform.localRotation = Quaternion.Lerp(Eye.transform.localRotation, Quaternion.Euler(_cameraRecoil.value), _weaponController.RecoilSpeed);
            }
            else
            {
                Eye.transform.localRotation = Quaternion.Lerp(Eye.transform.localRotation, Quaternion.Euler(_cameraRecoil.value), _weaponController.RecoverRecoilSpeed);
            }
        }

        // Sets the recoil scale read by the next shot's handler: semi weapons use 1, others take
        // the drag factor from the fire input.
        if(_weaponController.Semi)
        {
            _recoilFactor = 1f;
        }
        else
        {
            _recoilFactor = _sceneController.ActionTrigger.GetFireDragFactor();
        }

        if (_weaponController.Semi)
        {
            // Semi mode fires one shot per press. It fires only when not already shooting, at
            // least AutoModeShotDely after the last shot, and with ammo left.
            if (!_weaponController.Shotting && Time.time - _lastFireTime >= _weaponController.AutoModeShotDely && _sceneController.ActionTrigger.GetFireDown() && _weaponController.CurrentBullet > 0)
            {
                _weaponController.Fire();
                _lastFireTime = Time.time;
            }
        }
        else
        {
            // Burst mode: each press resets the count and arms a burst only if ammo remains.
            if (_sceneController.ActionTrigger.GetFireDown())
            {
                _autoFireCount = 0;
                if (_weaponController.CurrentBullet <= 0)
                {
                    _autoFire = false;
                }
                else
                {
                    _autoFire = true;
                }
            }
            // While the input is held, a shot fires every AutoModeShotDely seconds until
            // AutoShotTime shots. For example, AutoShotTime 3 fires three shots, then stops until
            // the next press.
            if (_autoFire && Time.time - _lastFireTime >= _weaponController.AutoModeShotDely && _sceneController.ActionTrigger.GetFire() && _weaponController.CurrentBullet > 0)
            {
                _weaponController.Fire();
                _lastFireTime = Time.time;
                _autoFireCount++;
                if (_autoFireCount >= _weaponController.AutoShotTime)
                {
                    _autoFire = false;
                }

                // Hides the auto-fire tip once a burst reaches five shots.
                if(_autoFireCount >= 5 && _sceneController.UIController.AutoTips.activeInHierarchy)
                {
                    _sceneController.UIController.AutoTips.SetActive(false);
                }
            }
        }
    }
}
