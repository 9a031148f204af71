using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The shop's perks, bought with gold one level after another: the income perk (gain_ctrl) and
/// the discount perk (discount_ctrl), each level with its cost and gate. The owned levels are
/// storage.GainLevel and storage.DepreciateLevel (0 for none), and each perk's gate is that of its
/// owned level alone, as a level's gate already holds the lower ones.
/// </summary>
public class PrivilegeManager
{
    public enum PrivilegeType
    {
        gain,
        depreciate
    }

    public class PrivilegeData
    {
        public PrivilegeType type;
        public int level;
        public double cost;
        public float gate;
    }

    private static PrivilegeManager _instance;

    public static PrivilegeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PrivilegeManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Every level of both perks, in the order the shop lists them (see SortPrivilegeData).
    /// </summary>
    public List<PrivilegeData> dataList = new List<PrivilegeData>();
    /// <summary>
    /// One perk's levels from level 1 up, so entry i is level i + 1.
    /// </summary>
    public List<PrivilegeData> gainDataList = new List<PrivilegeData>();
    public List<PrivilegeData> depreciateDataList = new List<PrivilegeData>();

    private float _gainGate = 1;
    private float _depreciateGate = 0;

    /// <summary>
    /// The income factor: 1 plus the owned income level's gate, so 1.05 for a gate of 0.05.
    /// </summary>
    public float gainGate
    {
        get { return _gainGate; }
    }

    /// <summary>
    /// The part taken off gold prices: the owned discount level's gate, 0 with none.
    /// </summary>
    public float depreciateGate
    {
        get { return _depreciateGate; }
    }

    private PrivilegeManager()
    {
        _initData(GameConst.Instance.GainCtrl, PrivilegeType.gain, gainDataList);
        _initData(GameConst.Instance.DiscountCtrl, PrivilegeType.depreciate, depreciateDataList);
        dataList.AddRange(gainDataList);
        dataList.AddRange(depreciateDataList);
        UpdateGainGate();
        UpdateDepreciateGate();
        SortPrivilegeData();
    }

    /// <summary>
    /// The setting is keyed by level: {"1": {"cost": 1000000, "gate": 0.05}, ...}.
    /// </summary>
    private void _initData(JObject ctrl, PrivilegeType type, List<PrivilegeData> list)
    {
        foreach (var item in ctrl)
        {
            PrivilegeData data = new PrivilegeData();
            data.type = type;
            data.level = int.Parse(item.Key);
            data.cost = (double)item.Value["cost"];
            data.gate = (float)item.Value["gate"];
            list.Add(data);
        }
        list.Sort((a, b) => a.level.CompareTo(b.level));
    }

    public void UpdateGainGate()
    {
        int level = StorageManager.Instance.storage.GainLevel;
        _gainGate = level > 0 ? 1 + gainDataList[level - 1].gate : 1;
    }

    public void UpdateDepreciateGate()
    {
        int level = StorageManager.Instance.storage.DepreciateLevel;
        _depreciateGate = level > 0 ? depreciateDataList[level - 1].gate : 0;
    }

    /// <summary>
    /// Orders the list for the shop: the level each perk can buy next first, then the levels still
    /// locked, then the ones bought; within each, income before discount and lower levels first.
    /// </summary>
    public void SortPrivilegeData()
    {
        dataList.Sort((a, b) =>
        {
            int order = _state(a).CompareTo(_state(b));
            if (order == 0)
            {
                order = a.type.CompareTo(b.type);
            }
            if (order == 0)
            {
                order = a.level.CompareTo(b.level);
            }
            return order;
        });
    }

    /// <summary>
    /// 0 buyable next, 1 locked, 2 bought.
    /// </summary>
    private int _state(PrivilegeData data)
    {
        int owned = data.type == PrivilegeType.gain
            ? StorageManager.Instance.storage.GainLevel
            : StorageManager.Instance.storage.DepreciateLevel;
        if (data.level <= owned)
        {
            return 2;
        }
        return data.level == owned + 1 ? 0 : 1;
    }
}
