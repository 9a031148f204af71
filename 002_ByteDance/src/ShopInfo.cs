/// <summary>
/// Arrays are reference fields, so a default ShopInfo holds null in all three.
/// </summary>
public struct ShopInfo
{
    /// <summary> 钻石购买 </summary>
    public int[] diamondCost;
    /// <summary> 金币购买 </summary>
    public double[] goldCost;
    /// <summary> 钻石购买后的奖励 </summary>
    public int[] diamondReward;
}
