/*
 * Keeps the daily diamond-award state in a persistent Unity singleton and resets it once per day.
 * Init creates the object, and its Awake loads the award amounts from GameConst and the count and
 * last reset time from storage. UpdateAwardTime compares the clock with that time and calls
 * UpdateAward, which moves the mark to the end of the current day and resets the daily counters in
 * storage.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using DayOfWeek = System.DayOfWeek;

public class DiamondAwardManager : MonoBehaviour
{
    private DateTime _lastUpdateAwardTime;
    private TimeSpan _timeSpan;

    private static DiamondAwardManager _instance;
    public DateTime lastUpdateAwardTime
    {
        set
        {
            _lastUpdateAwardTime = value;
        }
        
    }
    public static DiamondAwardManager Instance => _instance;

    private int _count;

    /// <summary>
    /// The setter clamps the value to the number of award entries, so 5 with three entries becomes
    /// 3, and writes the result to storage.
    /// </summary>
    public int count
    {
        get { return _count; }
        set
        {
            _count = value;
            if (_count > _awardArray.Length)
            {
                _count = _awardArray.Length;
            }
            StorageManager.Instance.storage.getDiamondCount = _count;
           
        }
    }

    private int[] _awardArray =
        new[]
        {
            50, 75, 100
        };
    
    public int[] awardArray => _awardArray;

    void Awake()
    {
        _awardArray = GameConst.Instance.GetDailyDaimmondOptiond;
        _count = StorageManager.Instance.storage.getDiamondCount;

        // If the stored text does not parse, TryParse leaves DateTime.MinValue, so the first
        // UpdateAwardTime resets the day.
        DateTime.TryParse(StorageManager.Instance.storage.lastUpdateAwardTime, out _lastUpdateAwardTime);
    }
    
    public static void Init()
    {
        var go = new GameObject("DiamondAwardManager");
        _instance = go.AddComponent<DiamondAwardManager>();
        DontDestroyOnLoad(go);
    }



    
    
    /// <summary>
    /// Any positive gap triggers a reset. Because the mark is 23:59:59 of the reset day, a reset at
    /// 10:00 blocks further resets until that day ends.
    /// </summary>
    public void UpdateAwardTime()
    {
        DateTime now = DateTime.Now;
        _timeSpan = now - _lastUpdateAwardTime;

        if (_timeSpan.TotalDays > 0)
        {
            UpdateAward();
        }
    }

    private void UpdateAward()
    {
        _lastUpdateAwardTime = new DateTime(DateTime.Now.Year > 0 ? DateTime.Now.Year : DateTime.Now.Year, 
           DateTime.Now.Month > 0 ? DateTime.Now.Month : DateTime.Now.Month, DateTime.Now.Day, 23,59,59);
        StorageManager.Instance.storage.lastUpdateAwardTime = _lastUpdateAwardTime.ToString();
       
         count = 0;
         
         StorageManager.Instance.RestCount();
         StorageManager.Instance.storage.dayCount++;
         StorageManager.Instance.storage.canNotSignIn = false;
         // The novice counter advances only while it is below 6 and only if the novice flag was
         // set, so it stops at 6.
         if (StorageManager.Instance.storage.novicesRewardDayCount < 6 && StorageManager.Instance.storage.canNotSignInNovices)
         {
             StorageManager.Instance.storage.novicesRewardDayCount++;
             StorageManager.Instance.storage.canNotSignInNovices = false;
         }

         TaskManager.Instance.RefreshTask();
         ThemeManager.Instance.RefreshTask();
    
        Debug.Log("开始刷新奖励");
        
    }

   
}
