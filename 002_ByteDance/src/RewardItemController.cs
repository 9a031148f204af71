/*
 * Fills one reward icon in a reward row. For diamonds it only sets the "+N钻" text. For skins it
 * sets the skin's name from config and spawns the skin's model under the icon, falling back to the
 * Mauser prefab if loading fails. A UIDepth component with order 3002 is added to the model so it
 * draws as UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RewardItemController : MonoBehaviour
{
    public Image DiamondIcon;

    public Text RewardText;


    public void InitDiamondReward(int cout)
    {
        RewardText.text = "+" + cout + "钻";
    }

    public void InitSkinReward(int level, int skinID)
    {
        // Indexes the skin config by level first and then by skin id.
        SkinConfig skinConfig = ConfigManager.Instance.skinConfig[level][skinID];

        RewardText.text = skinConfig.Name;

        string prefabName = SkinManager.Instance.GetSkinPrefabName(level, skinID);
        GameObject go = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabName);
        // Any skin whose prefab is not found is shown with the Mauser model.
        if (!go)
        {
            go = ResourceManager.Instance.LoadResource("ShopGunItem/" + "Mauser");
        }

        GameObject item = Instantiate(go, DiamondIcon.transform);
        // The component goes on the copy, so the loaded resource stays as it is.
        UIDepth uIDepth = item.AddComponent<UIDepth>();
        uIDepth.isUI = true;
        uIDepth.order = 3002;
    }
}
