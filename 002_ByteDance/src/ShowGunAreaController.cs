/*
 * Displays the currently shown gun in a UI area and plays a floating gold-gain label over it.
 * Start creates a render texture the size of the area's rect and gives it to both the RawImage and
 * the gun camera, so the camera's view appears in the UI; it also builds the label tweens once.
 * PlayAddGoldAni replays those tweens, and OnDestroy releases the tweens and the texture. The
 * level caption and badge are read from the shown gun's stored level and its configuration entry.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShowGunAreaController : MonoBehaviour
{
    private RenderTexture _gunAreaTexture;
    public RenderTexture gunAreaTexture => _gunAreaTexture;

    public Camera gunCamera;

    public Text AddGoldText;

    private RectTransform _rt;

    private GameObject _gunClone;
    public GameObject GunClonePrefab;

    private Tween _alphaTween;
    private Tween _moveTween;

    public Text LevelText;
    public GameObject FamousLable;

    private void _initTween()
    {
        // Fades only the label's alpha to zero over one second; both tweens skip auto-kill so they
        // can be restarted on every gain.
        _alphaTween = AddGoldText.DOColor(
            new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 0f), 1f);
        _moveTween = AddGoldText.rectTransform.DOLocalMoveY(50f, 1f);
        _alphaTween.SetAutoKill(false);
        _moveTween.SetAutoKill(false);
        // Hiding the label on completion keeps the faded text from staying active.
        _alphaTween.OnComplete(() => { AddGoldText.gameObject.SetActive(false); });
    }

    private void _cloneGun()
    {
        if (_gunClone != null) Destroy(_gunClone);
        _gunClone = Instantiate(GunClonePrefab, transform.parent);
        _gunClone.transform.position = transform.position;
        var cloneController = _gunClone.GetComponent<CloneGunController>();
        var gunName = ConfigManager.Instance.GetGunInfomationConfig(StorageManager.Instance.storage.showGunData.level)
            .PrefabeName;
        var gun = ResourceManager.Instance.LoadResource("MainGunItem/" + gunName);
        cloneController.SetSprite(gun != null ? gun : ResourceManager.Instance.LoadResource("MainGunItem/Mauser"));
        cloneController.parent = gameObject;
    }

    // Start is called before the first frame update
    void Start()
    {
        _rt = GetComponent<RectTransform>();
        var image = GetComponent<RawImage>();
        // Texture size is truncated from the rect size; 16 is the depth buffer bit count.
        _gunAreaTexture = new RenderTexture(((int)_rt.rect.width), (int)_rt.rect.height, 16);
        image.texture = _gunAreaTexture;
        gunCamera.targetTexture = _gunAreaTexture;
        _initTween();
    }

    private void OnDestroy()
    {
        _moveTween.Kill();
        _alphaTween.Kill();
        // A render texture created in code is not freed along with the GameObject, so it is
        // destroyed here explicitly.
        Destroy(_gunAreaTexture);
    }

    public void PlayAddGoldAni()
    {
        Game2dController.Instance.AddGold(0);
        // Position and full alpha are reset before restarting, so each play starts visible at the
        // origin even if the previous one was cut short.
        AddGoldText.rectTransform.localPosition = new Vector3(0, 0, 0);
        AddGoldText.color = new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 1);
        AddGoldText.gameObject.SetActive(true);
        _alphaTween.Restart();
        _moveTween.Restart();
    }

    public void UpdateGoldText()
    {
        // The label shows twice the shown gun's earning gold count.
        AddGoldText.text = "+" + EarningsManager.Instance.NumberFormat(StorageManager.Instance.storage.showGunData
                                                                           .GetEarningGoldCout() *
                                                                       2);
    }

    public void ShowLevelText()
    {
        LevelText.text = "<color=#FFC81F>LV." + StorageManager.Instance.storage.showGunData.level + "</color> <color=#FFFFFF>" + SkinManager.Instance.GetShowName(StorageManager.Instance.storage.showGunData.level) + "</color>";

        // The parent container of LevelText is toggled, not the text itself.
        LevelText.gameObject.transform.parent.gameObject.SetActive(true);

        ShowFamous();
    }

    public void HideLevelText()
    {
        LevelText.gameObject.transform.parent.gameObject.SetActive(false);

    }

    public void ShowFamous()
    {
        // Only a GunFamous value of exactly 1 shows the badge; any other value hides it.
        if (ConfigManager.Instance.GetGunInfomationConfig(StorageManager.Instance.storage.showGunData.level).GunFamous == 1)
        {
            FamousLable.SetActive(true);
        }
        else
        {
            FamousLable.SetActive(false);
        }
    }
}
