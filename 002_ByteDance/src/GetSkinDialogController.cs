/*
 * Shows a newly won skin. Init looks up the SkinConfig, sizes the RawImage to the gun render
 * texture's aspect, displays the gun through showGunController and fills the name and bonus text.
 * Equip asks SkinManager to equip the skin and updates the shown gun on success. OnDestroy hides
 * the preview gun and plays the change effect when the equip succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获取皮肤
/// </summary>
public class GetSkinDialogController : MonoBehaviour
{
    public Button CloseButton;
    public RawImage IconImage;
    public Text NameText;
    public Text SkinAddText;
    public Button EquipButton;

    private SkinConfig _skin;
    private bool _succes = false;

    public void Init(SkinReward skinReward) {
        // skinConfig is indexed by skin level, then by skin id.
        _skin = ConfigManager.Instance.skinConfig[skinReward.skinLevel][skinReward.skinId];

        // texelSize is (1/width, 1/height), so the ratio is width/height; a 512×256 texture gives
        // 2, making the image twice as wide as it is tall.
        var ratio = Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.y / Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.x;
        IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(IconImage.GetComponent<RectTransform>().sizeDelta.y * ratio, IconImage.GetComponent<RectTransform>().sizeDelta.y);

        IconImage.texture = Game2dController.Instance.showAreaController.gunAreaTexture;
        Game2dController.Instance.showGunController.ShowOtherGun(_skin.Level, _skin.Relation);

        // SkinAdd is a fraction, so 0.05 shows as +5%.
        SkinAddText.text = "皮肤永久增加挂机收益: +" + _skin.SkinAdd * 100 + "%";
        NameText.text = _skin.Name;
        CloseButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });

        EquipButton.onClick.AddListener(_equipSkin);
    }

    private void _equipSkin() {
        _succes = SkinManager.Instance.EquipSkin(_skin.Level, _skin.ID);
        if (_succes) {
            StorageManager.Instance.storage.showGunData.level = _skin.Level;
            Game2dController.Instance.UpdateShowItem();
        } else {
            GloablCanvasManager.Instance.ShowTips("进入“换枪”可以选择皮肤");
        }
        // Closes whether or not the equip succeeded; OnDestroy uses _succes to decide on the
        // effect.
        Destroy(gameObject);
    }

    void OnDestroy() {
        Game2dController.Instance.showGunController.HideOtherGun();
        if (_succes) {
            Game2dController.Instance.ShowChangeGunEffect();
        }
    }
}
