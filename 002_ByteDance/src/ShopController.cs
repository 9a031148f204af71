/*
 * Runs the shop window, which has a weapon tab listing gun levels 1 to 50 and a privilege tab.
 * Start logs the open event, wires the buttons, builds both lists and sets the privilege red
 * point. Each weapon row's price type depends on its level relative to the player's highest level.
 * A purchase spends gold or diamonds only when Game2dController.CreatNewItem succeeds. One row can
 * offer a free gun through a rewarded video. The reward-ad events are subscribed only while the
 * window is enabled, and closing destroys the window.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public GameObject WeaponList;
    public GameObject PrivilegeList;
    public Button WeaponButton;
    public Image WeaponImage;
    public Sprite WeaponYellowSprite;
    public Sprite WeaponBlueSprite;
    public Button PrivilegeButton;
    public Image PrivilegeImage;
    public Sprite PrivilegeYellowSprite;
    public Sprite PrivilegeBlueSprite;
    public Button CloseButton;
    public GameObject Content;
    public GameObject ItemPrefab;
    public GameObject PrivilegeContent;
    public GameObject PrivilegeItemPrefab;
    public ScrollRect scrollRect;
    public GameObject RedPoint;

    private List<PrivilegeItemController> _privilegeItemControllers = new List<PrivilegeItemController>();
    private List<ShopItemController> _shopItemControllers = new List<ShopItemController>();
    /// <summary>
    /// The open tab; the tab button handlers switch it.
    /// </summary>
    int _tabIndex = 1; // 1 - weapon 2 - privilege

    Task<RewardVideoAd> _loadTask;
    // Start is called before the first frame update
    void Start()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("free_gun", analysis);
        CloseButton.onClick.AddListener(()=>{
          Dictionary<string, string> closeAnalysis = new Dictionary<string, string>();
            closeAnalysis.Add("state", "close");
            AnalysisManager.Instance.TriggerCustomEvent("free_gun", closeAnalysis);
            Close();
        });
        WeaponButton.onClick.AddListener(_clickWeaponButton);
         PrivilegeButton.onClick.AddListener(_clickPrivilegeButton);
        InitWeaponItem();
        InitPrivilegeItem();
        _showRedPoint();
    }

    private void _clickWeaponButton()
    {
        if (_tabIndex == 1) return;
        _tabIndex = 1;
        WeaponImage.sprite = WeaponYellowSprite;
        PrivilegeImage.sprite = PrivilegeBlueSprite;
        WeaponList.SetActive(true);
        PrivilegeList.SetActive(false);
    }
    public void _clickPrivilegeButton()
    {
        if (_tabIndex == 2) return;
        _tabIndex = 2;
        WeaponImage.sprite = WeaponBlueSprite;
        PrivilegeImage.sprite = PrivilegeYellowSprite;
        // Opening the privilege tab clears its red point.
        RedPoint.SetActive(false);
        WeaponList.SetActive(false);
        PrivilegeList.SetActive(true);
    }

    void OnEnable()
    {
        // Paired with the unsubscribes in OnDisable, so a destroyed window no longer receives ad
        // callbacks.
        BUAdManager.Instance.OnRewardVerify += _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    void OnDisable()
    {
        BUAdManager.Instance.OnRewardVerify -= _getVideoReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    /// <summary>
    /// Example with highest level 10: rows 1–6 cost gold (10-4 ≥ i), rows 7–8 cost diamonds (10-2 ≥
    /// i), and rows 9 and up are locked. A locked row asks for level i+2. At level 5 or below, row
    /// 1 costs gold and rows 2–4 unlock at 6. Rows from 5 on fall through to the later tests, so
    /// row 5 is locked until level 7.
    /// </summary>
    public void InitWeaponItem()
    {
     
        for (int i = 1; i <= 50; i++)
        {
            var obj = GameObject.Instantiate(ItemPrefab, Content.transform);
            ShopItemController shopItem = obj.GetComponent<ShopItemController>();

            if (StorageManager.Instance.storage.level <= 5 && i<=4)
            {
                if (i == 1)
                {
                    shopItem.Init(priceType.gold, i, FastBuyManager.Instance.GetInitialPrice(1), StorageManager.Instance.storage.goldBuyCount[0]);
                }
                else if (i <= 4)
                {
                    shopItem.UnLevle = 6;
                    shopItem.Init(priceType.canBuy, i, 0, 0);
                }

            }
            else if (StorageManager.Instance.storage.level - 4 >= i)
            {
                var gold = FastBuyManager.Instance.GetInitialPrice(i);

                // Row i reads the buy count and diamond cost at index i-1.
                var count = StorageManager.Instance.storage.goldBuyCount[i - 1];
                shopItem.Init(priceType.gold, i, gold, count);
            }
            else if (StorageManager.Instance.storage.level - 2 >= i)
            {
                var diamon = ConfigManager.Instance.shopInfo.diamondCost[i - 1];
                var count = StorageManager.Instance.storage.diamondBuyCount[i - 1];
                shopItem.Init(priceType.diamond, i, diamon, count);
            }
            else
            {
                shopItem.UnLevle = i + 2;
                shopItem.Init(priceType.canBuy, i, 0, 0);
            }
            // shopItem is declared inside the loop, so each listener acts on its own row.
            shopItem.BuyButton.onClick.AddListener(() =>
            {

                ClickItem(shopItem);
            });
            // At most one row, at level storage.level - GetFreeLevel, gets the free button. This
            // also requires FreeCtrlLevel to be reached and canFreeGet to be set.
            if (StorageManager.Instance.storage.level >= GameConst.Instance.FreeCtrlLevel && StorageManager.Instance.storage.level - GameConst.Instance.GetFreeLevel == i && EarningsManager.Instance.canFreeGet)
            {
                shopItem.FreeGetButton.gameObject.SetActive(true);
                shopItem.FreeGetButton.onClick.AddListener(() =>
                {
                    Dictionary<string, string> analysis = new Dictionary<string, string>();
                    analysis.Add("state", "click");
                    AnalysisManager.Instance.TriggerCustomEvent("free_gun", analysis);
                    // Shows a tip instead when the board has no empty slot for the free gun.
                    if (Game2dController.Instance.GetUnActiveItem() <= 0)
                    {

                        GloablCanvasManager.Instance.ShowTips("位置已满，合成或拖拽拆解回收");

                    }
                    else
                    {
                        // _canClick blocks a second video until the callback runs _freeGet and
                        // resets the flag.
                        if (!_canClick) return;
                        _canClick = false;
                        GameConst.Instance.sdkManager.showRewardVideo("shop_purchase",()=>{
                            StorageManager.Instance.storage.freeGetVideoSuccesCount++;
                            _freeGet();
                            _canClick = true;
                        });

                    }
                });
            }

            _shopItemControllers.Add(shopItem);
        }
        //滚动位置
        float scrollRow = 0;
        if (StorageManager.Instance.storage.level <= 5){
           scrollRow = 1;
        }else{
            scrollRow = StorageManager.Instance.storage.level - 4;
        }
        if (StorageManager.Instance.storage.level >= GameConst.Instance.FreeCtrlLevel && EarningsManager.Instance.canFreeGet) {
            scrollRow = StorageManager.Instance.storage.level - GameConst.Instance.GetFreeLevel;
        }
        // Row 1 maps to scrollbar value 1, the top, and each further row lowers it by the
        // constant. Example: highest level 3 gives row 1 and value 1. Level 10 without a free row
        // gives row 6 and value 1 minus 5 times the constant.
        float scrollOffset = (scrollRow - 1) * 0.021706099f;
        scrollRect.verticalScrollbar.value = 1 - scrollOffset;
    }
    public void InitPrivilegeItem(){
        for (int i = 0; i < PrivilegeManager.Instance.dataList.Count; i++)
        {
            var obj = GameObject.Instantiate(PrivilegeItemPrefab, PrivilegeContent.transform);
            PrivilegeItemController privilegeItem = obj.GetComponent<PrivilegeItemController>();
            privilegeItem.Init(PrivilegeManager.Instance.dataList[i],this);
            _privilegeItemControllers.Add(privilegeItem);
            privilegeItem.InitButton();
        }
    }
    /// <summary>
    /// Assumes dataList still has the count used by InitPrivilegeItem, since it indexes the stored
    /// rows by the same i.
    /// </summary>
    public void UpdatePrivilegeItem(){
        for (int i = 0; i < PrivilegeManager.Instance.dataList.Count; i++)
        {
            _privilegeItemControllers[i].Init(PrivilegeManager.Instance.dataList[i],this);
        }
    }
    public void UpdateShopItem() {
        for (int i = 0; i < _shopItemControllers.Count; i++)
        {
            _shopItemControllers[i].UpdatePrice();
        }
    }
    /// <summary>
    /// Creates the free gun, clears the free offer and the shop red point, and closes the window,
    /// so the offer cannot be claimed twice.
    /// </summary>
    private void _freeGet()
    {
        Game2dController.Instance.CreatNewItem((StorageManager.Instance.storage.level - GameConst.Instance.GetFreeLevel));
        GloablCanvasManager.Instance.ShowTips("免费领取成功");
        EarningsManager.Instance.canFreeGet = false;
        RedPointManager.Instance.shopRedPoint = false;
        if (Game2dController.Instance)
        {
            Game2dController.Instance.ShopRedPoint.SetActive(false);
        }
        Close();

    }
    //购买
    public void ClickItem(ShopItemController shopItemController)
    {
        switch (shopItemController.Type)
        {
            case priceType.diamond:
                BuyByDiamond(shopItemController);
                break;
            case priceType.gold:
                BuyByGold(shopItemController);
                break;
            case priceType.canBuy:
                GloablCanvasManager.Instance.ShowTips("通过合成" + shopItemController.UnLevle + "级的枪解锁金币购买！");
                break;
        }
    }
    //钻石购买
    public void BuyByDiamond(ShopItemController shopItemController)
    {
        // CreatNewItem returning false means no board space, and nothing is charged in that case.
        // The diamond price is cast to int when deducted.
        if ((StorageManager.Instance.storage.diamond - shopItemController.Price) >= 0)
        {
            if (Game2dController.Instance.CreatNewItem(shopItemController.Level))
            {
                StorageManager.Instance.storage.diamond -= (int)shopItemController.Price;
                GloablCanvasManager.Instance.ShowTips("购买成功");
                Game2dController.Instance.AddDiamond(0);
                // The count is increased before UpdatePrice so the row shows the price for the
                // next purchase.
                shopItemController.Time++;
                shopItemController.UpdatePrice();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("请预留空位！");
            }
        }
        else
        {
            // When diamonds run short, this opens the diamond dialog while count has not passed
            // the last index of awardArray, and the shop closes. Otherwise it shows a tip.
            if (DiamondAwardManager.Instance.count <= DiamondAwardManager.Instance.awardArray.Length - 1)
            {
                GameObject.Instantiate(Game2dController.Instance.GetDiamondDialog, transform.parent);
                GameObject.Destroy(gameObject);
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("钻石不足！");
            }

        }
    }
    //金币购买
    public void BuyByGold(ShopItemController shopItemController)
    {
        // Same flow as BuyByDiamond, but with gold and no dialog fallback.
        if ((StorageManager.Instance.storage.gold - shopItemController.Price) >= 0)
        {
            if (Game2dController.Instance.CreatNewItem(shopItemController.Level))
            {
                StorageManager.Instance.storage.gold -= shopItemController.Price;
                GloablCanvasManager.Instance.ShowTips("购买成功");
                Game2dController.Instance.AddGold(0);
                shopItemController.Time++;
                shopItemController.UpdatePrice();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("请预留空位！");
            }

        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("金币不足！");
        }
    }

    private void Close()
    {
        GameObject.Destroy(gameObject);
    }

    string _videoCode = "YOUR_REWARD_VIDEO_CODE_ID";
    bool _canClick = true;
    /// <summary>
    /// Ignores rewards whose code differs from _videoCode. A verified reward grants the free gun
    /// and logs the new success count. _canClick is reset whatever the code.
    /// </summary>
    void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName){
      
        if (code.Equals(_videoCode)) {
             if (verify)
            {
                _freeGet();
                StorageManager.Instance.storage.freeGetVideoSuccesCount++;
                Dictionary<string, string> analysis = new Dictionary<string, string>();
                analysis.Add("state", "video_"+StorageManager.Instance.storage.freeGetVideoSuccesCount);
                AnalysisManager.Instance.TriggerCustomEvent("free_gun", analysis);
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
           
        }
        _canClick = true;
    }
    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
    }

    /// <summary>
    /// Shows the red point if gold covers the next level of either privilege. The stored level is
    /// used as the index of the next entry, for example GainLevel 2 reads gainDataList[2]. A fully
    /// bought type keeps -1 and never triggers it. Example: gold 500 and a next cost of 300 give
    /// 200 ≥ 0, so the point shows.
    /// </summary>
    void _showRedPoint()
    {
        double goldA = -1;
        double goldB = -1;
        if (StorageManager.Instance.storage.GainLevel < PrivilegeManager.Instance.gainDataList.Count)
        {
         goldA = StorageManager.Instance.storage.gold - PrivilegeManager.Instance.gainDataList[StorageManager.Instance.storage.GainLevel].cost;
        }
         if (StorageManager.Instance.storage.DepreciateLevel < PrivilegeManager.Instance.depreciateDataList.Count)
        {
         goldB = StorageManager.Instance.storage.gold - PrivilegeManager.Instance.depreciateDataList[StorageManager.Instance.storage.DepreciateLevel].cost;
        }
         if(goldA >= 0||goldB>=0){
             RedPoint.SetActive(true);
         }
    }
}
