// SKELETON (issue 6): members from the callers; behaviour still to be written.
public class NovicesRewardManager
{
    private static NovicesRewardManager _instance;
    public static NovicesRewardManager Instance => _instance ?? (_instance = new NovicesRewardManager());
    public DayRewardData GetDayRewardData(int day) => null;
}
