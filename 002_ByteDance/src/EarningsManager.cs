using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The board's idle income and the game's other running clocks, which tick on the main thread
/// (a coroutine on Loom) from the moment the manager is first used, in every scene. Each
/// second (every speed_rate seconds while sped up) every gun on the board is paid its gold and
/// AddGold raised with its cell; each second the speed-up counts down, power and theme power come
/// back, and the lucky wheel's free spin and the shop's free gun draw nearer.
/// </summary>
public class EarningsManager
{
    private static EarningsManager _instance;

    public static EarningsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EarningsManager();
            }
            return _instance;
        }
    }

    private EarningsManager()
    {
        _nextEarnTime = Time.time + 1;
        _nextSecondTime = Time.time + 1;
        Loom.Current.StartCoroutine(_update());
    }

    /// <summary>
    /// Raised for each paid cell, with its parentId.
    /// </summary>
    public event Action<int> AddGold;
    /// <summary>
    /// Raised every second of a speed-up with the time left, as ChangeTimeToShow writes it.
    /// </summary>
    public event Action<string> SpeedUp;
    public event Action SpeedUpOver;
    public event Action DialCountAdd;
    public event Action DialTimeChange;
    public event Action PowerTimeChange;
    public event Action PowerAdd;
    public event Action ThemePowerTimeChange;
    public event Action ThemePowerAdd;

    private static readonly string[] _units = { "", "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae" };

    private float _nextEarnTime;
    private float _nextSecondTime;
    private int _speedUpTime = 0;
    private bool _showEarningsTips = true;
    private bool _canFreeGet = false;
    private int _freeGetTime = 0;

    public bool IsSpeedUp
    {
        get { return _speedUpTime > 0; }
    }

    /// <summary>
    /// Seconds of speed-up left.
    /// </summary>
    public int SpeedUpTime
    {
        get { return _speedUpTime; }
    }

    /// <summary>
    /// Whether the board offers the offline earnings on its start: set for the first start of a
    /// run and when the app comes back after a while; GetLastOfflineEarnings clears it.
    /// </summary>
    public bool ShowEarningsTips
    {
        get { return _showEarningsTips; }
        set { _showEarningsTips = value; }
    }

    /// <summary>
    /// The shop's free gun. Clearing it restarts the wait of free_times seconds, which runs once
    /// the player's level reaches free_ctrllevel.
    /// </summary>
    public bool canFreeGet
    {
        get { return _canFreeGet; }
        set
        {
            _canFreeGet = value;
            _freeGetTime = 0;
        }
    }

    /// <summary>
    /// The income factor of the equipped skins: 1 plus the SkinAdd of each skin equipped.
    /// </summary>
    public float SkinRate
    {
        get
        {
            float rate = 1;
            foreach (var gun in StorageManager.Instance.storage.skinDic)
            {
                foreach (var skin in gun.Value)
                {
                    if (skin.Value)
                    {
                        rate += ConfigManager.Instance.skinConfig[gun.Key][skin.Key].SkinAdd;
                    }
                }
            }
            return rate;
        }
    }

    /// <summary>
    /// Gold a second of the whole board, speed-up included.
    /// </summary>
    public double GetAllEarnings()
    {
        return _getBoardEarnings() / _earnInterval();
    }

    /// <summary>
    /// Gold earned while away: the board's earnings a second (no speed-up) for the seconds since
    /// the last online time, up to offline_max_time, times offline_base; nothing under
    /// offline_min_time. Taking it clears ShowEarningsTips.
    /// </summary>
    public double GetLastOfflineEarnings()
    {
        _showEarningsTips = false;
        double seconds = GetSecondsSinceLastOnline();
        if (seconds < GameConst.Instance.GetOfflineMinTime)
        {
            return 0;
        }
        if (seconds > GameConst.Instance.GetOfflineMaxTime)
        {
            seconds = GameConst.Instance.GetOfflineMaxTime;
        }
        return _getBoardEarnings() * seconds * GameConst.Instance.GetOfflineBaseRate;
    }

    /// <summary>
    /// Seconds since the last online time the save keeps.
    /// </summary>
    public double GetSecondsSinceLastOnline()
    {
        DateTime lastTime;
        DateTime.TryParse(StorageManager.Instance.storage.lastOnlineTime, out lastTime);
        return (DateTime.Now - lastTime).TotalSeconds;
    }

    /// <summary>
    /// Adds seconds of speed-up, up to speed_max_time. 0 is the speed-up dialog's grant: speed_n_time
    /// seconds, half of it the first time, which is then marked used.
    /// </summary>
    public void SetSpeedUp(int seconds)
    {
        if (seconds == 0)
        {
            seconds = StorageManager.Instance.storage.fristSpeedUp
                ? GameConst.Instance.GetSpeedNTime
                : (int)(GameConst.Instance.GetSpeedNTime * 0.5f);
            StorageManager.Instance.storage.fristSpeedUp = true;
        }
        _speedUpTime = Math.Min(_speedUpTime + seconds, GameConst.Instance.GetSpeedMaxTime);
        SpeedUp?.Invoke(ChangeTimeToShow(_speedUpTime));
    }

    /// <summary>
    /// Copies a cell's level into the saved cell of the same parentId and refreshes the board's
    /// earnings text.
    /// </summary>
    public void ChangeData(GunData data)
    {
        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            if (item.parentId == data.parentId)
            {
                item.level = data.level;
                item.SetEarn();
            }
        }
        Game2dController.Instance.UpdateAllEarnings();
    }

    /// <summary>
    /// Works every gun's earning out again after a bonus changed, and refreshes the board.
    /// </summary>
    public void UpdateEarn()
    {
        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            item.SetEarn();
        }
        if (Game2dController.Instance)
        {
            foreach (var item in Game2dController.Instance.PointList)
            {
                item.gunData.SetEarn();
                item.UpdateGoldText();
            }
            Game2dController.Instance.UpdateAllEarnings();
            Game2dController.Instance.UpdateSkinRateText();
        }
    }

    public void DispatchAddProwerEvent()
    {
        PowerAdd?.Invoke();
    }

    public void DispatchThemeAddProwerEvent()
    {
        ThemePowerAdd?.Invoke();
    }

    /// <summary>
    /// 1234567 gives "1.23M"; below 1000 the number itself, to two decimals at most.
    /// </summary>
    public string NumberFormat(double value)
    {
        int unit = 0;
        while (value >= 1000 && unit < _units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        return value.ToString("0.##") + _units[unit];
    }

    /// <summary>
    /// Seconds as minutes and seconds: 300 gives "05:00".
    /// </summary>
    public string ChangeTimeToShow(double seconds)
    {
        int total = (int)seconds;
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }

    private double _getBoardEarnings()
    {
        double earnings = 0;
        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            earnings += item.GetEarningGoldCout();
        }
        return earnings;
    }

    private float _earnInterval()
    {
        return IsSpeedUp ? GameConst.Instance.GetSpeedRate : 1f;
    }

    /// <summary>
    /// Runs every frame on the main thread, paying and counting down whatever is due by now.
    /// </summary>
    private IEnumerator _update()
    {
        while (true)
        {
            yield return null;
            while (Time.time >= _nextEarnTime)
            {
                _payEarnings();
                _nextEarnTime += _earnInterval();
            }
            while (Time.time >= _nextSecondTime)
            {
                _updateSpeedUp();
                _updatePower();
                _updateThemePower();
                _updateDial();
                _updateFreeGet();
                _nextSecondTime += 1;
            }
        }
    }

    private void _payEarnings()
    {
        foreach (var item in StorageManager.Instance.storage.gunData)
        {
            if (item.level < 1)
            {
                continue;
            }
            StorageManager.Instance.storage.gold += item.GetEarningGoldCout();
            AddGold?.Invoke(item.parentId);
        }
    }

    private void _updateSpeedUp()
    {
        if (_speedUpTime <= 0)
        {
            return;
        }
        _speedUpTime--;
        if (_speedUpTime > 0)
        {
            SpeedUp?.Invoke(ChangeTimeToShow(_speedUpTime));
        }
        else
        {
            RedPointManager.Instance.speedUpRedPoint = true;
            SpeedUpOver?.Invoke();
        }
    }

    private void _updatePower()
    {
        Storage storage = StorageManager.Instance.storage;
        _regainPower(ref storage.power, ref storage.powerTime, PowerAdd, PowerTimeChange);
    }

    private void _updateThemePower()
    {
        Storage storage = StorageManager.Instance.storage;
        _regainPower(ref storage.themePower, ref storage.themePowerTime, ThemePowerAdd, ThemePowerTimeChange);
    }

    /// <summary>
    /// Below the physical_strength "max", one point comes back every "recovery" seconds; time is
    /// the countdown to the next one.
    /// </summary>
    private void _regainPower(ref int power, ref double time, Action added, Action timeChanged)
    {
        if (power >= (int)GameConst.Instance.GetPhysicalStrength["max"])
        {
            return;
        }
        time--;
        if (time <= 0)
        {
            power++;
            time = (int)GameConst.Instance.GetPhysicalStrength["recovery"];
            added?.Invoke();
        }
        timeChanged?.Invoke();
    }

    /// <summary>
    /// Below turntable_free_times free spins, one more comes every turntable_time seconds;
    /// UpdateDialTime is the countdown to it.
    /// </summary>
    private void _updateDial()
    {
        Storage storage = StorageManager.Instance.storage;
        if (storage.DialCount >= GameConst.Instance.DialMaxCount)
        {
            return;
        }
        storage.UpdateDialTime--;
        if (storage.UpdateDialTime <= 0)
        {
            storage.DialCount++;
            storage.UpdateDialTime = GameConst.Instance.DialUpdateTime;
            DialCountAdd?.Invoke();
        }
        DialTimeChange?.Invoke();
    }

    private void _updateFreeGet()
    {
        if (_canFreeGet || StorageManager.Instance.storage.level < GameConst.Instance.FreeCtrlLevel)
        {
            return;
        }
        _freeGetTime++;
        if (_freeGetTime >= GameConst.Instance.FreeTimes)
        {
            _canFreeGet = true;
            RedPointManager.Instance.shopRedPoint = true;
        }
    }
}
