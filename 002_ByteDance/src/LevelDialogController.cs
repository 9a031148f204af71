/*
 * Drives the level-start dialog and gates entry into the workshop scene. It shows the current,
 * previous and next level numbers, stamina with its refill countdown, and the stats of the
 * showcased gun. Stamina text stays live through EarningsManager events: they are subscribed in
 * OnEnable and unsubscribed in OnDisable, so the two must stay paired. Start runs once for button
 * wiring, icon layout and level info, while OnEnable refreshes stamina and gun stats each time the
 * dialog is shown. Pressing start spends one stamina point only after both the stamina check and
 * the recommended-gun check pass.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelDialogController : MonoBehaviour
{
    [HideInInspector]
    public GameObject DiamondLevelIcon;
    [HideInInspector]
    public GameObject NextDiamondLevelIcon;
    [HideInInspector]
    public RawImage IconImage;
    [HideInInspector]
    public Text PowerText;
    [HideInInspector]
    public Text PowerTipsText;
    public Button BlackButton;
    public Button StartButton;
    public Button AddPowerButton;
    public Text NowLevelText;
    public Text NextLevelText;
    public Text LastLevelText;
    public Text NameText;
    [HideInInspector]
    public Slider PowerSlider;
    [HideInInspector]
    public Slider BulletNumberSlider;
    [HideInInspector]
    public Slider RecoilSlider;
    public Text GunPowerText;
    public Text BulletNumberTxet;
    public Text RecoilText;
    public ShowGunAreaController showGunAreaController;
    public ShowGunController showGunController;
    [HideInInspector]
    public GameObject Finger;
    [HideInInspector]
    public GameObject RecommendDialog;
    [HideInInspector]
    public GameObject AddPowerDialog;

    private void Start()
    {
        InitButton();
        // texelSize is (1/width, 1/height), so dividing its y by its x gives texture width over
        // height. A 512x256 texture gives (1/256)/(1/512) = 2, so an icon 100 high becomes 200
        // wide and matches the texture's aspect ratio.
        var height = showGunAreaController.gunAreaTexture.texelSize.y;
        var width = showGunAreaController.gunAreaTexture.texelSize.x;
        var rate = height / width;
        IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(IconImage.GetComponent<RectTransform>().sizeDelta.y * rate, IconImage.GetComponent<RectTransform>().sizeDelta.y);
        IconImage.texture = showGunAreaController.gunAreaTexture;
        ConfigManager.Instance.GetLevelIndex();
        InitLevleInfo();
    }

    private void OnEnable()
    {
        // The pointer hint is shown only during the first two tutorial games.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame || TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            Finger.SetActive(true);
        }

        _updatePowerTipsText();
        _updatePowerText();
        // These handlers are removed in OnDisable. Without that, every re-enable would add another
        // copy of each handler.
        EarningsManager.Instance.PowerTimeChange += _updatePowerTipsText;
        EarningsManager.Instance.PowerAdd += _updatePowerText;
        showGunController.ChangeBg(false);
        InitGunInfo();
    }
    
    private void _updatePowerTipsText()
    {
        // At or above the configured maximum, the tip says stamina is full. Otherwise it shows the
        // formatted time left until one point is restored.
        if(StorageManager.Instance.storage.power >= (int)GameConst.Instance.GetPhysicalStrength["max"])
        {
            PowerTipsText.text = "体力值已满";
        }
        else
        {
            PowerTipsText.text = EarningsManager.Instance.ChangeTimeToShow(StorageManager.Instance.storage.powerTime) + "恢复一点体力";
        }
    }

    private void _updatePowerText()
    {
        PowerText.text = StorageManager.Instance.storage.power.ToString();
        // The tip is refreshed as well, because gaining stamina can reach the maximum.
        _updatePowerTipsText();
    }

    private void InitButton()
    {
        BlackButton.onClick.AddListener(_black);
        StartButton.onClick.AddListener(ClickStartButton);
        AddPowerButton.onClick.AddListener(ClickAddPowerButton);
    }

    private void _black()
    {
        gameObject.SetActive(false);
    }

    private void ClickStartButton()
    {
        // With no stamina the dialog stays open and nothing is spent. The add-stamina dialog is
        // offered only while PowerAddCout is nonzero.
        if(StorageManager.Instance.storage.power <= 0)
        {
            GloablCanvasManager.Instance.ShowTips("体力不足！");
            //弹出增加体力界面
            if (GameConst.Instance.PowerAddCout != 0)
            {
                GameObject.Instantiate(AddPowerDialog, transform.parent);
            }
            return;
        }

        var recommendLevel = ConfigManager.Instance.GetGameLevel(StorageManager.Instance.storage.gateLevel).RecommendLevel;
        // Example: recommended level 10, selected gun level 7 and OffestLevel 3 give 3 >= 3. While
        // try-outs remain, the recommend dialog opens, receives this dialog's GameObject, and this
        // dialog hides without spending stamina.
        if (recommendLevel- InfoManager.Instance.currentSelectGunLevel >= GameConst.Instance.OffestLevel && StorageManager.Instance.storage.TryOutGunCount < GameConst.Instance.TryOutGunCount)
        {
            var recommendDialog = Instantiate(RecommendDialog, transform.parent).GetComponent<RecommendDialogController>();
            recommendDialog.Init(gameObject);
            gameObject.SetActive(false);
            return;
        }

        // Reports a tutorial progress code to the SDK during the first and second guided games.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(3);
        }

		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(12);
        }

        // Stamina is spent before the async scene load starts. The global canvas manager's
        // LoadCompleted is attached to the load's completed event.
        StorageManager.Instance.storage.power--;
        SceneManager.LoadSceneAsync("WorkshopScene").completed += GloablCanvasManager.Instance.LoadCompleted;
        AudioManager.Instance.StopBgm();
        // Resets the tutorial tip state as the level starts.
        TutorialStepManager.Instance.lastShowTips = GameType.LastShowTips.Recruit;
        TutorialStepManager.Instance.showRecruitTip = false;
        TutorialStepManager.Instance.showTrainTip = false;
    }

    private void ClickAddPowerButton()
    {
        Instantiate(AddPowerDialog, transform.parent);
    }

    private void InitLevleInfo()
    {
        NowLevelText.text = StorageManager.Instance.storage.gateLevel.ToString();
        DiamondLevelIcon.SetActive(ConfigManager.Instance.IsDiamdiond(StorageManager.Instance.storage.gateLevel));

        var count = ConfigManager.Instance.gameLevelConfig.Count;
        var nextLevel = StorageManager.Instance.storage.gateLevel + 1;
        // On level 1 there is no previous level, so the previous slot's parent is hidden and only
        // the next level is filled in.
        if (StorageManager.Instance.storage.gateLevel == 1)
        {
            LastLevelText.gameObject.transform.parent.gameObject.SetActive(false);
            NextLevelText.text = nextLevel.ToString();
            NextDiamondLevelIcon.SetActive(ConfigManager.Instance.IsDiamdiond(nextLevel));
            return;
        }
        
        // On the last configured level there is no next level, so the next slot is hidden and the
        // next diamond icon is left unchanged.
        if (StorageManager.Instance.storage.gateLevel == ConfigManager.Instance.gameLevelConfig.Count)
        {
            LastLevelText.text = (StorageManager.Instance.storage.gateLevel - 1).ToString();
            NextLevelText.gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }
        
        // Middle levels show both neighbors: with gateLevel 5 the texts read 4 and 6.
        NextLevelText.text = nextLevel.ToString();
        LastLevelText.text = (StorageManager.Instance.storage.gateLevel - 1).ToString();
        NextDiamondLevelIcon.SetActive(ConfigManager.Instance.IsDiamdiond(nextLevel));
    }

    private void InitGunInfo()
    {
        // Stats come from the config entry for the level of the gun being showcased.
        var info = ConfigManager.Instance.GetGunInfomationConfig(StorageManager.Instance.storage.showGunData.level);
        NameText.text = SkinManager.Instance.GetShowName(StorageManager.Instance.storage.showGunData.level);
        GunPowerText.text = info.DPS.ToString();
        BulletNumberTxet.text = info.Capacity.ToString();
        RecoilText.text = info.Recoil.ToString();
        PowerSlider.value = info.ProgressBarLength;
        // The sliders take scaled values: a capacity of 30 gives 0.3 and a recoil of 2 gives 0.5.
        // The power bar uses the configured length directly.
        BulletNumberSlider.value = info.Capacity / 100f;
        RecoilSlider.value = info.Recoil / 4f;
    }

    private void OnDisable()
    {
        EarningsManager.Instance.PowerTimeChange -= _updatePowerTipsText;
        EarningsManager.Instance.PowerAdd -= _updatePowerText;
        // Undoes the ChangeBg(false) call made in OnEnable.
        showGunController.ChangeBg(true);
    }
}
