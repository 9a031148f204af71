/// <summary>
/// diamond is 0, so an unset priceType reads as diamond.
/// </summary>
public enum priceType
{
    diamond = 0,//用钻石买
    gold= 1,//用金币买
    freeGet = 2,//mustFree免费获取
    canBuy = 3,//not enough money
}
public struct TreeData
{
    public int Level;
    /// <summary>
    /// 价格
    /// </summary>
    public double Price;
}
