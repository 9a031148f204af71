// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class GunData
{
    public int level;
    public int parentId;
    public void SetEarn() { }
    public double GetEarningGoldCout() => 0;
}
