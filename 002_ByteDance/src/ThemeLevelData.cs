// SKELETON (issue 6): members from the callers; behaviour still to be written.
public class ThemeLevelData
{
    public int GateLevel;
    public int HightGetLevel;
    public bool IsLock;
}
