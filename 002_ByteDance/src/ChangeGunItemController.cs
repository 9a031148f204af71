/*
 * One row of the change-gun list, for a single gun level. Init fills in the level, name and
 * capacity. It hides them behind placeholders when the level is above the player's level and the
 * gun is not famous. For famous guns it adds a skin button and subscribes UpdateImage to
 * SkinManager.SkinUpdate. UpdateImage rebuilds the gun preview from the equipped skin's prefab and
 * shows that skin's earnings bonus. SetButtonStatus picks one of three states from storage:
 * equipped, locked or equippable. OnDestroy drops the skin subscription and calls
 * showGunController.HideOtherGun.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeGunItemController : MonoBehaviour
{
    public Button UnlockButton;
    public Text UnlockButtonText;
    public Button UseButton;
    public Image UseButtonImage;
    public Text UseButtonText;
    public Text GunLevelText;
    public Text GunNameText;
    public Text GunBulletText;
    public GameObject GunLockImage;
    public GameObject IconPoint;
    public Button SkinButton;
    public Sprite BG;
    public GameObject SkinIcon;
    public GameObject Effect;
    public Text EarnText;
    public GameObject ChangeSkinDialog;
    public Sprite YellowBtSkin;
    public Sprite BuleBtSkin;



    int _level;
    GameObject _gunObject;
    private UIDepth parentUIDepth;
    public int level {
        get {
            return _level;
        }
    }
    public void Init(int level)
    {
        
        _level = level;
        GunLevelText.text = level.ToString();
        GunInfomation gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(level);
        parentUIDepth = IconPoint.GetComponent<UIDepth>();
        // Locked levels that are not famous show placeholders and no icon. Famous guns always get
        // their icon and capacity, even above the player's level.
        if (level>StorageManager.Instance.storage.level && gunInfomation.GunFamous==0 )
        {
            GunNameText.text = "????";
            GunBulletText.text = "X??";
            GunLockImage.SetActive(true);
        }
        else
        {
            GunBulletText.text =  "X" + ConfigManager.Instance.GetGunInfomationConfig(level).Capacity;
            GunLockImage.SetActive(false);
            UpdateImage(_level);
        }

       
        //如果是名枪,则增加皮肤功能
        if (gunInfomation.GunFamous == 1)
        {
            SkinIcon.SetActive(true);
            SkinButton.gameObject.GetComponent<Image>().sprite = BG;
            SkinButton.onClick.AddListener(() => {
                GameObject  dialog =  Instantiate(ChangeSkinDialog, Game2dController.Instance.transform);
                dialog.GetComponent<ChangeSkinDialogController>().Init(_level);
            });
            //皮肤效果图刷新
            Effect.SetActive(true);
            // UpdateImage receives every SkinUpdate but redraws only when the event's level equals
            // this row's level.
            SkinManager.Instance.SkinUpdate +=  UpdateImage;
            int id = SkinManager.Instance.GetEquipSkinID(level);
            if (id!=-1)
            {
                // Assigning name renames this GameObject, because here name is the component's
                // inherited Object.name.
                name = ConfigManager.Instance.skinConfig[_level][id].Name;
                GunNameText.text = name;
            }
        }
        SetButtonStatus();
    }

    public void UpdateImage(int gunLevel = -1)
    {
        // Calls for other levels are skipped; the default of -1 matches only a row whose level is
        // -1.
        if (gunLevel != level)
        {
            return;
        }
        //清除枪型
        if (_gunObject)
        {
            // The old preview is destroyed so that repeated skin changes do not stack models under
            // IconPoint.
            Destroy(_gunObject);
        }
        GunInfomation gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(level);
        string prefafName = SkinManager.Instance.GetEquipSkinPrefabName(level);
        GunNameText.text = SkinManager.Instance.GetShowName(level);
        GameObject  go = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefafName);
        // Falls back to the Mauser prefab when the skin's prefab cannot be loaded.
        go = go ? go : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
        _gunObject = Instantiate(go, IconPoint.transform);//这么写是因为复制需要新建赋值一个类型的,可以动态修改,不能直接修改预设
        // The copy takes the parent's UIDepth isUI and order, so it draws at the same depth as the
        // row.
        UIDepth uIDepth = _gunObject.AddComponent<UIDepth>();
        uIDepth.isUI = parentUIDepth.isUI;
        uIDepth.order = parentUIDepth.order;
        if (gunInfomation.GunFamous == 1)
        {
            int skinId = SkinManager.Instance.GetEquipSkinID(_level);
            if (skinId == -1)
            {
                EarnText.gameObject.SetActive(false);
                return;
            }
            SkinConfig skinConfig = ConfigManager.Instance.skinConfig[_level][skinId];
            EarnText.gameObject.SetActive(true);
            // SkinAdd is a fraction shown as a percent; for example, 0.5 shows +50%.
            EarnText.text = "增加挂机收益+" + skinConfig.SkinAdd*100 + "%";

        }
    }

    public void SetButtonStatus()
    {
        // The equipped state is checked first, so the shown level reads 装备中 even if it is above
        // storage.level.
        if (_level == StorageManager.Instance.storage.showGunData.level)
        {
            UnlockButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
            UseButtonImage.sprite = BuleBtSkin;
            UseButtonText.text = "装备中";
        }
        else if (_level > StorageManager.Instance.storage.level)
        {
            UseButton.gameObject.SetActive(false);
            UnlockButton.gameObject.SetActive(true);
            UnlockButtonText.text = _level + "级可解锁";
            // Listeners are cleared before adding, because SetButtonStatus runs again after clicks
            // and would otherwise stack duplicate tips.
            UnlockButton.onClick.RemoveAllListeners();
            UnlockButton.onClick.AddListener(() =>
            {
                GloablCanvasManager.Instance.ShowTips("达到" + UnlockButtonText.text);
            });
        }
        else
        {
            UnlockButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
            UseButtonImage.sprite = YellowBtSkin;
            UseButtonText.text = "装备";
        }
    }

    private void OnDestroy()
    {
        if (ConfigManager.Instance.GetGunInfomationConfig(level).GunFamous == 1)
        {
            SkinManager.Instance.SkinUpdate -= UpdateImage;
        }

        Game2dController.Instance.showGunController.HideOtherGun();
    }
}
