/// <summary>
/// Relation packs several guns into one string split on commas. SkinChannel stores its code as
/// text.
/// </summary>
public struct SkinConfig
{
    public int Level;
    public int ID;
    /// <summary> 默认投入枪 1=是 0=否 </summary>
    public int Default;
    /// <summary> 关联的枪 用,分开 </summary>
    public string Relation;
    /// <summary> 名称 </summary>
    public string Name;
    /// <summary> 属性加成 </summary>
    public float SkinAdd;
    /// <summary> 渠道 1=两个渠道都有 2=屏蔽渠道1 3=屏蔽渠道2 </summary>
    public string SkinChannel;
    /// <summary> 描述 </summary>
    public string SkinDecs;
}
