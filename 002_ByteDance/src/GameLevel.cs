/*
 * Plain data structs: a level's settings and one object entry, with no behavior of their own.
 */
using System.Collections.Generic;

public struct GameLevel
{
    public int Level;
    /// <summary>
    /// Copying a GameLevel struct copies this reference, so both copies share one dictionary.
    /// </summary>
    public Dictionary<int, int> ObjectConfig;
    public float MinIntervalTime;
    public float MaxIntervalTime;
    public int AwardDiamonds;
    public int RecommendLevel;
}
public struct GameLevelObject
{
    public int ObjectID;
    public string PrefabName;
    public float ObjectHP;
    public float ObjectOffsetTime;
}
