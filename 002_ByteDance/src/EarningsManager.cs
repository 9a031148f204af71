using System;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class EarningsManager
{
    private static EarningsManager _instance;
    public static EarningsManager Instance => _instance ?? (_instance = new EarningsManager());

    public event Action<int> AddGold;
    public event Action<string> SpeedUp;
    public event Action SpeedUpOver;
    public event Action DialCountAdd;
    public event Action DialTimeChange;
    public event Action PowerTimeChange;
    public event Action PowerAdd;
    public event Action ThemePowerTimeChange;
    public event Action ThemePowerAdd;

    public bool IsSpeedUp => false;
    public int SpeedUpTime => 0;
    public bool ShowEarningsTips { get; set; }
    public bool canFreeGet { get; set; }
    public float SkinRate => 1f;

    public double GetAllEarnings() => 0;
    public double GetLastOfflineEarnings() => 0;
    public double GetDaysDiffer() => 0;
    public void SetSpeedUp(int seconds) { }
    public void ChangeData(GunData data) { }
    public void UpdateEarn() { }
    public void DispatchAddProwerEvent() { }
    public void DispatchThemeAddProwerEvent() { }
    public string NumberFormat(double value) => value.ToString();
    public string ChangeTimeToShow(double seconds) => seconds.ToString();
}
