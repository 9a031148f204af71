/*
 * Runs one merge-board slot, which holds a gun of some level, a box or nothing. InitItem and
 * InitBox fill the slot, Upgrade raises the gun level and drives progression, and CleanItem
 * empties it. UpdateItem rebuilds the visible gun model and writes the level into EarningsManager
 * and into the Game2dController.PointList entry at gunData.parentId. Dragging spawns a clone that
 * follows the pointer and is handed off to CloneGunController on release. The _isEmpty, _isLock
 * and _isBox flags gate every drag handler, and Start must run before PlayAddGoldAni because it
 * builds the tweens that method restarts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElreRel;
public class ItemController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Parent transform for the gun model built in UpdateItem and for the box built in InitBox.
    /// </summary>
    public GameObject GunPoint;
    /// <summary>
    /// The current gun instance. UpdateItem replaces it on every call and CleanItem destroys it.
    /// </summary>
    private GameObject _gun;
    public GameObject Gun
    {
        get
        {
            return _gun;
        }
    }
    /// <summary>
    /// Floating gold label that PlayAddGoldAni animates up while fading it out.
    /// </summary>
    public Text AddGoldText;
    private bool _isFirstBuy = true;

    /// <summary>
    /// Level is -1 after CleanItem and 0 for a box. For a gun it runs from 1 up to 50, the cap in
    /// Upgrade. parentId indexes Game2dController.PointList.
    /// </summary>
    private GunData _gunData = new GunData();
    private RectTransform _rt;
    /// <summary>
    /// Drag ghost. _cloneGun destroys the previous one first, so at most one exists per slot.
    /// </summary>
    private GameObject _gunClone;
    public GameObject GunClonePrefab;
    public GameObject EffectGameObject;
    public GameObject CreatEffectGameObject;
    public GameObject UpgradeEffectGameObject;
    public GunData gunData { 
        get { 
            return _gunData; 
        }
        set {  
            _gunData = value;
        }
    }


    /// <summary>
    /// Slots start locked and empty, so every drag handler ignores them until InitItem or
    /// SetLockStaus changes that.
    /// </summary>
    private bool _isLock = true;
    public bool IsLock { 
        get {  
            return _isLock; 
        } 
        set { 
             _isLock = value; 
        }
    }
    private bool _isEmpty = true;
    public bool IsEmpty
    {
        get
        {
            return _isEmpty;
        }
        set
        {
            _isEmpty = value;
        }
    }
    /// <summary>
    /// _rt is needed by OnDrag for the pointer-to-world conversion.
    /// </summary>
    void Start()
    {
        _rt = GetComponent<RectTransform>();
        _initTween();
    }
    private Tween _alphaTween;
    private Tween _moveTween;
    /// <summary>
    /// SetAutoKill(false) keeps both tweens alive after they finish, so PlayAddGoldAni can Restart
    /// them instead of building new ones. OnDestroy must kill them. When the fade completes, the
    /// label is hidden.
    /// </summary>
    private void _initTween()
    {
        _alphaTween = AddGoldText.DOColor(new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 0), 1f);
        _moveTween = AddGoldText.rectTransform.DOLocalMoveY(50, 1f);
        _alphaTween.SetAutoKill(false);
        _moveTween.SetAutoKill(false);
        _alphaTween.OnComplete(() =>
        {
            AddGoldText.gameObject.SetActive(false);
        }
        );
    }
    private Image _icon;
    public Text LevelText;
    public void SetLockStaus(bool isLock) { 
        _isLock = isLock;
    }

    /// <summary>
    /// Marks the slot as a filled gun slot that is not a box and shows the level badge. UpdateItem
    /// then builds the model and earnings, and isBuy only adds the pop-in scale animation.
    /// </summary>
    public void InitItem(int level,bool isBuy = false)
    {
        _isEmpty = false;
        _isBox = false;
        _gunData.level = level;
        LevelText.transform.parent.gameObject.SetActive(true);
        UpdateItem(isBuy);
        if (_isFirstBuy)
        {
            _isFirstBuy = false;
        }
    }

    public GameObject BoxPrefab;
    private bool _isBox = false;
    public bool IsBox { 
        get { 
            return _isBox; 
        } 
        set { 
             _isBox = value; 
        }
    }
    /// <summary>
    /// A box counts as level 0 for earnings. The box object is returned to the caller and not
    /// stored here, so CleanItem does not destroy it.
    /// </summary>
    public GameObject InitBox()
    {
        _isEmpty = false;
        _isBox = true;
        _gunData.level = 0;
        EarningsManager.Instance.ChangeData(_gunData);
        GameObject box = GameObject.Instantiate(BoxPrefab, GunPoint.transform);
        box.GetComponent<FlyBoxController>().Init(this);
        return box;
    }

    /// <summary>
    /// Returns false with nothing changed when the next level would pass 50, for example at level
    /// 50. Otherwise it increments the level and counts a daily merge. A level above the stored
    /// highest level is a new unlock: it is recorded, triggers air-drop setup, tutorial steps and
    /// guide reports, and plays the unlock sound. Any other level plays the ordinary sound.
    /// </summary>
    public bool Upgrade()
    {
        if (_gunData.level + 1 > 50) {
            return false;
        }
        _gunData.level += 1;
        TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_merger.ToString());
        // Example: stored level 7. Merging into level 8 gives 7 < 8, so this branch runs and
        // storage.level becomes 8. Merging into level 6 skips it.
        if (StorageManager.Instance.storage.level < _gunData.level)
        {


            AudioManager.Instance.PlayEffect(AudioName.unlock_gun, 1f);

            StorageManager.Instance.storage.level = _gunData.level;
            if (StorageManager.Instance.storage.level >= GameConst.Instance.GetAirboxLevel) {
                AirDropManager.Instance.InitData();
                AirDropManager.Instance.UpdateAirDropBox();
                
            }
            Game2dController.Instance.UnlockLevel();



            Dictionary<string, string> gunLevelParams = new Dictionary<string, string>();
            gunLevelParams.Add("state",StorageManager.Instance.storage.level.ToString());
            AnalysisManager.Instance.TriggerCustomEvent("gun_level", gunLevelParams);

            Dictionary<string, string> userGunLevelParams = new Dictionary<string, string>();
            // The state combines the active day and the new level, for example "user3_8" on day 3
            // at level 8.
            userGunLevelParams.Add("state","user"+StorageManager.Instance.storage.ActiveDay+"_"+gunData.level);
            AnalysisManager.Instance.TriggerCustomEvent("user_gun_level", userGunLevelParams);


            // The tutorial moves from waitLevel to unlockTrainModel only once the highest level
            // reaches GetRushLevel.
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitLevel && StorageManager.Instance.storage.level >= GameConst.Instance.GetRushLevel) {
                TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.unlockTrainModel;
            }
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun)
            {
                GameConst.Instance.sdkManager.reportUserGuide(8);
                TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.secondGame;
            }
            if(gunData.level==3){
                 GameConst.Instance.sdkManager.reportUserGuide(18);
            }
            if(gunData.level==4){
                GameConst.Instance.sdkManager.reportUserGuide(201);
            }
            if(gunData.level==5){
                GameConst.Instance.sdkManager.reportUserGuide(202);
            }
            if(gunData.level==6){
                GameConst.Instance.sdkManager.reportUserGuide(203);
            }
            if(gunData.level==7){
                GameConst.Instance.sdkManager.reportUserGuide(204);
            }
            //第一步开空投箱
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitAirDrop && StorageManager.Instance.storage.level >= GameConst.Instance.GetAirboxLevel && Game2dController.Instance.GetUnActiveItem() >=3) {
                // The step is advanced before the box is granted, so this block runs only once. It
                // also needs GetUnActiveItem to report at least 3.
                TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.openAirDropBox;
                 AirDropManager.Instance.GetAirDropBox();
                 Game2dController.Instance.OnAirDrop();
            }


        }
        else
        {
            AudioManager.Instance.PlayEffect(AudioName.get_gun, 1f);
        }
        // Invoke finds the method by its string name, so "HideUpgradeEffect" must match that
        // method's name.
        UpgradeEffectGameObject.SetActive(true);
        Invoke("HideUpgradeEffect", 0.5f);
        UpdateItem(true);

        Game2dController.Instance.ShowFirstOverLevelTips();
        // Any exception from SetUpdateLevel is swallowed, so the upgrade still returns true.
        try{
            AnalysisManager.Instance.SetUpdateLevel(_gunData.level);
        }catch{
            
        }
        return true;
    }
    void HideUpgradeEffect() {
        UpgradeEffectGameObject.SetActive(false);
    }
    /// <summary>
    /// Refreshes the level label, earnings and gold label, mirrors the level into PointList, and
    /// then replaces the gun model. The prefab name comes from the equipped skin for the level, and
    /// Mauser is loaded when that resource is not found. With isBuy, the model scales to 1.3 over
    /// 0.2 s and then back to 1 over 0.1 s.
    /// </summary>
    public void UpdateItem(bool isBuy = false)
    {
        LevelText.text = _gunData.level.ToString();
        _gunData.SetEarn();
        

        AddGoldText.text = "+" + EarningsManager.Instance.NumberFormat(gunData.GetEarningGoldCout());
        // parentId must be a valid PointList index for this slot.
        Game2dController.Instance.PointList[_gunData.parentId].gunData.level = _gunData.level;
        EarningsManager.Instance.ChangeData(_gunData);
        if (_gun) {
            Destroy(_gun);
        }
        string skinName = SkinManager.Instance.GetEquipSkinPrefabName(_gunData.level);
        GameObject newPrefab = ResourceManager.Instance.LoadResource("MainGunItem/"+ skinName);
        if (!newPrefab) {
            newPrefab = ResourceManager.Instance.LoadResource("MainGunItem/Mauser");
        }
        _gun = GameObject.Instantiate(newPrefab, GunPoint.transform);
        // DragStatus and RecoverStatus tint this icon, so it must come from the current gun.
        _icon = Gun.GetComponentInChildren<Image>();
        if (isBuy) {
            _gun.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(()=>{
                _gun.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
                Invoke("HideCreatEffect", 0.5f);
            });
        }
    }
    /// <summary>
    /// Refreshes only the gold label, without rebuilding the model the way UpdateItem does.
    /// </summary>
    public void UpdateGoldText(){
        AddGoldText.text = "+" + EarningsManager.Instance.NumberFormat(gunData.GetEarningGoldCout());
    }
    void HideCreatEffect() {
        CreatEffectGameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the level to -1 in both the slot data and PointList, hides the badge and the selection
    /// effect, and destroys the gun before DialManager.CreatGun runs. Emptying a slot can raise the
    /// free-slot count to 3, so the same air-drop tutorial check as in Upgrade repeats here.
    /// </summary>
    public void CleanItem()
    {
        _gunData.level = -1;
        Game2dController.Instance.PointList[_gunData.parentId].gunData.level = _gunData.level;
        EarningsManager.Instance.ChangeData(_gunData);
        LevelText.transform.parent.gameObject.SetActive(false);
        Destroy(_gun);
        _isEmpty = true;
        ShowEffect(false);
        DialManager.Instance.CreatGun();
        
        //第一步开空投箱
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitAirDrop && StorageManager.Instance.storage.level >= GameConst.Instance.GetAirboxLevel && Game2dController.Instance.GetUnActiveItem() >=3) {
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.openAirDropBox;
             AirDropManager.Instance.GetAirDropBox();
             Game2dController.Instance.OnAirDrop();
        }
    }

    /// <summary>
    /// Dims the icon to half alpha, spawns the clone, and highlights items that match this gun's
    /// data.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_isEmpty || _isLock || _isBox)
            return;
        DragStatus();
        _cloneGun();

        
        Game2dController.Instance.ShowHighLightItem(_gunData, true);

    }
    public void OnDrag(PointerEventData eventData)
    {
        if (_isEmpty || _isLock || _isBox)
            return;
        
        Vector3 position;
        // Uses Input.mousePosition rather than eventData and projects it through the main camera
        // onto this slot's plane.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_rt, Input.mousePosition, Camera.main, out position);
        if (_gunClone && _gunClone.transform)
            _gunClone.transform.position = position;
    }
    /// <summary>
    /// Restores full alpha and clears the highlights. The clone is not destroyed here; its
    /// controller takes over through StopMove.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (_isEmpty || _isLock || _isBox)
            return;
        RecoverStatus();

        Game2dController.Instance.ShowHighLightItem(_gunData, false);

        if (_gunClone) {
            _gunClone.GetComponent<CloneGunController>().StopMove();
        }
       

    }

    void _cloneGun()
    {
        if (_gunClone != null)
        {
            Destroy(_gunClone);
        }
        // The clone is parented two levels up so it can move across other slots, and it starts at
        // this slot's position.
        _gunClone = GameObject.Instantiate(GunClonePrefab, transform.parent.parent);
        _gunClone.transform.position = transform.position;
        _gunClone.GetComponent<CloneGunController>().Init(this);
    }

    private void DragStatus()
    {
        _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, 0.5f);
    }
    private void RecoverStatus()
    {
        _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, 1f);
    }

    //获得金币
    public void PlayAddGoldAni()
    {
        // Position and alpha are reset before both tweens restart, so every play starts at the
        // origin fully visible.
        AddGoldText.rectTransform.localPosition = new Vector3(0, 0, 0);
        AddGoldText.color = new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 1);
        AddGoldText.gameObject.SetActive(true);
        _moveTween.Restart();
        _alphaTween.Restart();

    }
    public void ShowEffect(bool show)
    {
        EffectGameObject.SetActive(show);
    }

    public void OnDestroy()
    {
        // Needed because auto-kill was turned off in _initTween.
        _moveTween.Kill();
        _alphaTween.Kill();
    }
}
