/// <summary>
/// Newcomer 7-day rewards: the table is the "gun_kinger" setting, keyed "1".."7", while callers
/// count days from 0 (the stored novicesRewardDayCount), so day d reads key d + 1.
/// </summary>
public class NovicesRewardManager
{
    private static NovicesRewardManager _instance;
    public static NovicesRewardManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NovicesRewardManager();
            }
            return _instance;
        }
    }

    public DayRewardData GetDayRewardData(int day)
    {
        return GameConst.Instance.GetNovicesRewardOption[(day + 1).ToString()].ToObject<DayRewardData>();
    }
}
