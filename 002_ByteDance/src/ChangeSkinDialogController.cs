/*
 * Skin picker dialog for one famous gun level, opened by a row's skin button through Init. Init
 * shows the gun render texture sized to its aspect ratio, asks showGunController to show this
 * level, and splits the level's skin config into the default entry and the other entry. Two
 * toggles stand for the default skin (id -1) and that other skin. InitSkinButton selects the one
 * currently equipped, builds both previews and wires the toggles. ChangeSkin fills the text panel
 * for the chosen skin and calls SkinManager.EquipSkin when the choice differs from the last one
 * applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeSkinDialogController : MonoBehaviour
{
    public Button CloseButton;
    public RawImage IconImage;
    public Text NameText;
    public Text SkinChannelText;
    public Text SkinAddText;
    public Text SkinDecsText;

    public Toggle SkinButton;
    public Toggle SkinButton1;
    public GameObject LockIcon;

    int _level;

    //皮肤字典
    Dictionary<int, SkinConfig> skinDic;

    bool _isNotlock;

    public GameObject IconPoint;
    public GameObject IconPoint1;

    SkinConfig _defaultSkinConfig;
    SkinConfig _skinConfig;

    int startSkinId;
    public void Init(int level)
    {
        _level = level;
        // texelSize holds 1/width and 1/height, so this ratio is width/height. For example, a
        // 512x256 texture gives 2, and the image becomes twice as wide as it is tall.
        float ratio = Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.y / Game2dController.Instance.showAreaController.gunAreaTexture.texelSize.x;
        IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(IconImage.GetComponent<RectTransform>().sizeDelta.y * ratio, IconImage.GetComponent<RectTransform>().sizeDelta.y);
        IconImage.texture = Game2dController.Instance.showAreaController.gunAreaTexture;
        Game2dController.Instance.showGunController.ShowOtherGun(_level);
        skinDic = ConfigManager.Instance.skinConfig[_level];
        // Each entry that is not the default overwrites _skinConfig, so the last one enumerated is
        // kept.
        foreach (var key in skinDic.Keys)
        {
            if (skinDic[key].Default == 1)
            {
                _defaultSkinConfig = skinDic[key];
            }
            else
            {
                _skinConfig = skinDic[key];
            }
        }

        // The skin counts as unlocked when the player's stored skins for this level contain the
        // other skin's ID; the default skin is not checked.
        _isNotlock = StorageManager.Instance.storage.skinDic[level].ContainsKey(_skinConfig.ID);
        LockIcon.SetActive(!_isNotlock);
        InitSkinButton();

        CloseButton.onClick.AddListener(()=> { Destroy(gameObject); });

    }

    /// <summary>
    /// 初始换皮肤按钮
    /// </summary>
    private void InitSkinButton()
    {
        // isOn is set here before the listeners at the end are added, so ChangeSkin is called
        // directly to fill the panel. Any equipped ID other than -1 selects the second toggle.
        startSkinId = SkinManager.Instance.GetEquipSkinID(_level);
        if (startSkinId==-1)
        {
            SkinButton.isOn = true;
            ChangeSkin(true,-1);
        }
        else
        {
            SkinButton1.isOn = true;
            ChangeSkin(true, _skinConfig.ID);
        }
        SkinButton.gameObject.GetComponentInChildren<Text>().text = _defaultSkinConfig.Name;
        SkinButton1.gameObject.GetComponentInChildren<Text>().text = _skinConfig.Name;
        string prefabName = SkinManager.Instance.GetSkinPrefabName(_level, -1);
        GameObject go = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabName);
        go = go ? go : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        GameObject gunObject = Instantiate(go, IconPoint.transform);//这么写是因为复制需要新建赋值一个类型的,可以动态修改,不能直接修改预设
        prefabName = SkinManager.Instance.GetSkinPrefabName(_level, _skinConfig.ID);
        go = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabName);
        go = go ? go : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        GameObject gunObject1 = Instantiate(go, IconPoint1.transform);//这么写是因为复制需要新建赋值一个类型的,可以动态修改,不能直接修改预设

        SkinButton.onValueChanged.AddListener((bool isOn) => {
            ChangeSkin(isOn,-1);
        });
        SkinButton1.onValueChanged.AddListener((bool isOn) => {
            ChangeSkin(isOn, _skinConfig.ID);
        });
    }

    private void ChangeSkin(bool isOn,int skinID)
    {
        // Off events are ignored, so only the toggle being turned on updates the panel.
        if (isOn==false)
        {
            return;
        }
        if (skinID == -1)
        {
            SkinChannelText.text = "● " + _defaultSkinConfig.SkinChannel;
            SkinAddText.text = "● 挂机收益加成+" + _defaultSkinConfig.SkinAdd*100+"%";
            SkinDecsText.text =  _defaultSkinConfig.SkinDecs;
            NameText.text = _defaultSkinConfig.Name;

        }
        else
        {
            SkinChannelText.text = "● " + _skinConfig.SkinChannel;
            SkinAddText.text ="● 挂机收益加成+" + _skinConfig.SkinAdd * 100 + "%";
            SkinDecsText.text = _skinConfig.SkinDecs;
            NameText.text =  _skinConfig.Name;
            // A locked skin shows a warning; EquipSkin below refuses a skin not owned.
            if (!_isNotlock)
            {
                GloablCanvasManager.Instance.ShowTips("皮肤尚未获得，无法切换");
            }
        }
        // startSkinId tracks the last choice applied, so choosing the same skin again does not
        // call EquipSkin. The initial call for -1 therefore equips nothing.
        if (skinID != startSkinId)
        {
            startSkinId = skinID;
            SkinManager.Instance.EquipSkin(_level, skinID);
        }

    }
}
