/*
 * Shows one gun entry in a shop list and works out its purchase price. Init records the entry's
 * price kind, level, base price and purchase count, shows the gun model or a hidden placeholder
 * depending on the player's stored level, then sets up the price line. UpdatePrice computes the
 * cost from the purchase count and saves that count into the matching storage array. It ends with
 * UpdatePriceInfo, which applies any active gold discount on top.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    public GameObject IconPoint;
    public Text LevelText;
    public Text NameText;
    
    public Button BuyButton;
    public Text PriceText;
    public Image TypeImage;
    public GameObject GoldIcon;
    public GameObject DiamondIcon;
    public GameObject LockIcon;
    public GameObject GunLockImage;
    public Button FreeGetButton;
    public GameObject DepreciateBg;
    public Text DepreciateText;

    private double _price;
    private int _time;
    private int _level;
    /// <summary>
    /// Unlock level shown for canBuy entries; Init does not set it, so UnLevle must be assigned
    /// before Init is called.
    /// </summary>
    private int _unLevle;
    private priceType _type;
    private double _initialPrice;

    public double Price
    {
        get => _price;
        set => _price = value;
    }

    public int Time
    {
        get => _time;
        set => _time = value;
    }

    public int Level
    {
        get => _level;
        set => _level = value;
    }

    public int UnLevle
    {
        get => _unLevle;
        set => _unLevle = value;
    }

    public priceType Type => _type;

    public void Init(priceType type,int level,double initialPrice =0,int time=0)
    {
        _type = type;
        _time = time;
        _level = level;
        _initialPrice = initialPrice;
        LevelText.text = "等级"+_level;
        // Levels above the player's stored level stay hidden: the name is masked and no model is
        // loaded.
        if (level > StorageManager.Instance.storage.level)
        {
            NameText.text = "????";
            GunLockImage.SetActive(true);
        }
        else
        {
            NameText.text = SkinManager.Instance.GetShowName(_level);
            var gunName = SkinManager.Instance.GetEquipSkinPrefabName(_level);
            var gun = ResourceManager.Instance.LoadResource("ShopGunItem/" + gunName);
            // Falls back to the Mauser model when no resource matches the skin's prefab name.
            gun = gun != null ? gun : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
            Instantiate(gun, IconPoint.transform);
            GunLockImage.SetActive(false);
        }

        switch (type)
        {
            case priceType.diamond:
                UpdatePrice();
                break;
            case priceType.gold:
                UpdatePrice();
                break;
            case priceType.canBuy:
                PriceText.text = _unLevle+"级解锁";
                LockIcon.SetActive(true);
                break;
            case priceType.freeGet:
                break;
        }
    }

    public void UpdatePrice()
    {
        switch (Type)
        {
            case priceType.diamond:
                // Price grows geometrically with the purchase count: with time 1 it equals the
                // base price, and each further purchase multiplies it by the diamond factor.
                _price = _initialPrice*Mathf.Pow(GameConst.Instance.GetDiamondRepat, _time - 1);
                DiamondIcon.SetActive(true);
                PriceText.text = EarningsManager.Instance.NumberFormat(_price);
                // Level indexes the count arrays starting from 1, so level must be at least 1.
                StorageManager.Instance.storage.diamondBuyCount[_level - 1] = Time;
                break;
            case priceType.gold:
                // Level 1 ignores the base price: with time 3 the price is 100 × 1.07² ≈ 114.49.
                _price = _level == 1 ? 100*Mathf.Pow(1.07f, _time - 1) : _initialPrice*Mathf.Pow(GameConst.Instance.GetGoldRepat, _time - 1);
                GoldIcon.SetActive(true);
                PriceText.text = EarningsManager.Instance.NumberFormat(_price);
                StorageManager.Instance.storage.goldBuyCount[_level - 1] = Time;
                break;
        }
        UpdatePriceInfo();
    }

    public void UpdatePriceInfo()
    {
        if (_type != priceType.gold) return;
        // The discount applies only to gold prices and only when the gate is above zero; a gate of
        // 0.2 shows 20% and multiplies the price by 0.8.
        if (!(PrivilegeManager.Instance.depreciateGate > 0)) return;
        DepreciateBg.SetActive(true);
        DepreciateText.text = "降价" + (PrivilegeManager.Instance.depreciateGate * 100f) + "%";
        _price = _price * (1 - PrivilegeManager.Instance.depreciateGate);
        PriceText.text = EarningsManager.Instance.NumberFormat(_price);
    }
}
