/// <summary>
/// A theme's progress, kept in the save (storage.themeLevelData): the level to play next, the gate
/// group reached and whether the theme is still locked. Callers change it in place.
/// </summary>
public class ThemeLevelData
{
    public int GateLevel;
    public int HightGetLevel;
    public bool IsLock;
}
