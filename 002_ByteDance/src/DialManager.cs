/*
 * Loads reward-dial settings from game constants into a list of items and a running total of their
 * weights, then picks a reward index at random in proportion to those weights. One lazily created
 * instance holds this state, and Init must run before GetAwardIndex, because an empty total list
 * cannot be indexed. CreatGun separately moves stored guns into free board slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DialManager
{
    /// <summary>
    /// One dial entry, read from the JSON keys desc, rate, reward_value and type.
    /// </summary>
    public struct DialItem
    {
        public int Rate;
        public string Desc;
        public int Value;
        public string Type;
    }

    private static DialManager _instance;

    public static DialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DialManager();
            }
            return _instance;
        }
    }

    private int _maxTime = 21600;
    public int maxTime
    {
        get
        {
            return _maxTime;
        }
    }

    private int _maxCount = 3;
    public int maxCount
    {
        get
        {
            return _maxCount;
        }
    }

    private List<DialItem> _dialData = new List<DialItem>();
    public List<DialItem> dialData
    {
        get
        {
            return _dialData;
        }
    }

    /// <summary>
    /// Cumulative weights, one per dial item in the same order. For example, rates 5, 3 and 2 give
    /// 5, 8 and 10, so the last entry is the total weight.
    /// </summary>
    private List<int> rateList = new List<int>();

    public void Init()
    {
        _maxTime = GameConst.Instance.DialUpdateTime;
        _maxCount = GameConst.Instance.DialMaxCount;

        //初始化表盘数据
        var dialRule = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.DialData.ToString());
        foreach (var item in dialRule.Keys)
        {
            var itemVal = dialRule[item];
            DialItem dialItem = new DialItem();
            dialItem.Desc = (string)itemVal["desc"];
            dialItem.Rate = (int)itemVal["rate"];
            dialItem.Value = (int)itemVal["reward_value"];
            dialItem.Type = (string)itemVal["type"];
            // The first item starts the running sum, and each later item adds its rate to the
            // previous total.
            if (this.rateList.Count == 0)
            {
                this.rateList.Add(dialItem.Rate);
            }
            else
            {
                var rateAdd = this.rateList[this.rateList.Count - 1] + dialItem.Rate;
                this.rateList.Add(rateAdd);
            }
            this._dialData.Add(dialItem);
        }
    }

    public int GetAwardIndex()
    {
        // The integer overload of Random.Range excludes its maximum, so the roll falls in 1..total
        // inclusive.
        var ranVal = UnityEngine.Random.Range(1, this.rateList[this.rateList.Count - 1] + 1);

        var awardIndex = 0;
        // The first cumulative bound at or above the roll wins. With 5, 8 and 10, a roll of 6
        // returns index 1, so each item's chance is its rate divided by the total.
        for (int i = 0; i < this.rateList.Count; i++)
        {
            if (ranVal <= this.rateList[i])
            {
                return i;
            }
        }

        return awardIndex;
    }

    public void CreatGun()
    {
        if (StorageManager.Instance.storage.DialGunList.Count == 0)
        {
            return;
        }
        if (Game2dController.Instance)
        {
            var freeSlots = Game2dController.Instance.GetUnActiveItem();

            if (freeSlots == 0)
            {
                return;
            }
            // When there are enough free slots, every stored gun is placed and the stored list is
            // emptied.
            if (freeSlots >= StorageManager.Instance.storage.DialGunList.Count)
            {
                for (int i = 0; i < StorageManager.Instance.storage.DialGunList.Count; i++)
                {
                    Game2dController.Instance.CreatNewItem(StorageManager.Instance.storage.DialGunList[i]);
                }
                StorageManager.Instance.storage.DialGunList.Clear();
            }
            else
            {
                // Otherwise only as many guns as there are free slots are taken from the front of
                // the list, leaving the rest for a later call.
                for (int i = 0; i < freeSlots; i++)
                {
                    var gun = StorageManager.Instance.storage.DialGunList[0];
                    StorageManager.Instance.storage.DialGunList.RemoveAt(0);
                    Game2dController.Instance.CreatNewItem(gun);
                }
            }
        }
    }
}
