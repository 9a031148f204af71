/*
 * Shows one privilege row and handles buying it. Init fills the texts from a PrivilegeData and
 * shows exactly one of three buttons: owned, buyable or locked. It decides this by comparing the
 * player's stored level for that privilege type with the row's level. InitButton wires the click
 * listeners once. A purchase deducts gold and stores the new level. It then recalculates the
 * matching gate, refreshes prices or earnings, re-sorts the data and re-initialises every row
 * through ShopController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivilegeItemController : MonoBehaviour
{
    public Text DescText;
    public Text NameText;
    public Text GateText;
    public GameObject GainIcon;
    public GameObject DepreciateIcon;
    public Button OverGetButton;
    public Button CantGetButton;
    public Button BuyButton;
    public Text BuyButtonText;

    private PrivilegeManager.PrivilegeType _type;
    private double _price;
    private int _level;
    private float _gate;
    private ShopController _shopController;
    /// <summary>
    /// Called again from UpdatePrivilegeItem on the same row. It only rewrites fields, text and
    /// visibility and adds no listeners.
    /// </summary>
    public void Init(PrivilegeManager.PrivilegeData data,ShopController controller) {
        _level = data.level;
        _type = data.type;
        _price = data.cost;
        _shopController = controller;
        _gate = data.gate;
        // The gate is shown as a percentage, for example 0.5 gives "50%".
        string gateStr = _gate * 100 + "%";
        GateText.text = gateStr;
        BuyButtonText.text = EarningsManager.Instance.NumberFormat(_price);
        int userLevel = 0;
        switch(_type){
            case PrivilegeManager.PrivilegeType.depreciate:
            NameText.text = "打折特权--等级"+_level;
            DescText.text = "所有枪械金币价格减少"+gateStr;
            GainIcon.SetActive(false);
            DepreciateIcon.SetActive(true);
            userLevel = StorageManager.Instance.storage.DepreciateLevel;
            break;
            case PrivilegeManager.PrivilegeType.gain:
            NameText.text = "增益特权--等级"+_level;
            DescText.text = "所有枪械收益增加"+gateStr;
            GainIcon.SetActive(true);
            DepreciateIcon.SetActive(false);
            userLevel = StorageManager.Instance.storage.GainLevel;
            break;
        }
        // Only the next level is buyable. Example with userLevel 2: rows at level 1 and 2 show the
        // owned button, level 3 shows Buy, and level 4 and above show the locked button.
        if (userLevel >= _level) {
            CantGetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(false);
        }else if (userLevel + 1 == _level) {
            CantGetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(true);

        }else{
            CantGetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(false);
        }
        
    }
    /// <summary>
    /// Call this once per row. The listeners read _price, _type and _level when clicked, so they
    /// follow later Init calls.
    /// </summary>
    public void InitButton() {
        CantGetButton.onClick.AddListener(()=>{
            GloablCanvasManager.Instance.ShowTips("未解锁该等级特权");
        });
        OverGetButton.onClick.AddListener(()=>{
            GloablCanvasManager.Instance.ShowTips("已购买该特权");
        });
        BuyButton.onClick.AddListener(()=>{
            if (StorageManager.Instance.storage.gold - _price < 0) {
                
                GloablCanvasManager.Instance.ShowTips("金币不足");
            }else{
                  StorageManager.Instance.storage.gold -= _price;
                Game2dController.Instance.AddGold(0);
                // Any type other than gain is treated as depreciate. That path refreshes the
                // fast-buy button and shop prices because the discount changes them. Gain instead
                // refreshes earnings.
                if (_type != PrivilegeManager.PrivilegeType.gain) {
                    StorageManager.Instance.storage.DepreciateLevel = _level;
                    PrivilegeManager.Instance.UpdateDepreciateGate();
                    Game2dController.Instance.InitFastBuyButton();
                    _shopController.UpdateShopItem();
                }else {
                     StorageManager.Instance.storage.GainLevel = _level;
                    PrivilegeManager.Instance.UpdateGainGate();
                    EarningsManager.Instance.UpdateEarn();
                }
                // Sorting before the rows are re-initialised can move different data into each
                // existing row.
                PrivilegeManager.Instance.SortPrivilegeData();
            _shopController.UpdatePrivilegeItem();
            }
          
        });
    }
}
