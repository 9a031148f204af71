using System;

/// <summary>
/// One cell of the board as the save keeps it: level -1 is empty, 0 a box, 1 to 50 a gun, and
/// parentId the cell's index. Only level and parentId are saved; the earning is worked out again by
/// SetEarn whenever the level or the bonuses change.
/// </summary>
public class GunData
{
    public int level;
    public int parentId;

    private double _earn;

    /// <summary>
    /// Gold a second for this level: the coin_online_revenue "total" of a level-1 gun, 2.1 times
    /// more for each level above, raised by the skin and perk bonuses. Empty cells and boxes earn
    /// nothing.
    /// </summary>
    public void SetEarn()
    {
        if (level < 1)
        {
            _earn = 0;
            return;
        }
        double rate = EarningsManager.Instance.SkinRate - 1 + PrivilegeManager.Instance.gainGate;
        _earn = (double)GameConst.Instance.EarnConfig["total"] * Math.Pow(2.1, level - 1) * rate;
    }

    public double GetEarningGoldCout()
    {
        return _earn;
    }
}
