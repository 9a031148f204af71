/*
 * Sets up a quick-buy button for one gun level. It shows the level, prices it from the level and
 * the stored gold purchase count, and places the gun's icon prefab under IconPoint. Level and
 * Price expose the values from the last Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastBuyButtonController : MonoBehaviour
{
    public Text LevelText;
    public Text PriceText;
    private GameObject _iconImage;
    public GameObject IconPoint;


    private int _level;

    public int Level
    {
        get { return _level; }
    }

    private double _price;

    public double Price
    {
        get { return _price; }
    }
    
    public void Init(int level)
    {
        _level = level;
        LevelText.text = level.ToString();
        _price = FastBuyManager.Instance.CalculateMoney(level,StorageManager.Instance.storage.goldBuyCount);
        PriceText.text = EarningsManager.Instance.NumberFormat(_price);
        // Init can run again on the same button, so the previous icon is removed before the new
        // one is created.
        if (_iconImage)
        {
            Destroy(_iconImage);
        }

        var prefabeName = ConfigManager.Instance.GetGunInfomationConfig(level).PrefabeName;
        GameObject iconPrefab = ResourceManager.Instance.LoadResource("FastBuyButtonItem/" + prefabeName);
        // If the gun's icon prefab cannot be loaded, the Mauser icon is used instead.
        iconPrefab = iconPrefab ? iconPrefab : ResourceManager.Instance.LoadResource("FastBuyButtonItem/Mauser");
        _iconImage = Instantiate(iconPrefab , IconPoint.transform);
    }
}
