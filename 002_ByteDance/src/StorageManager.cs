/*
 * Owns the single Storage save. InitData builds it from the server JSON, or a fresh default when
 * none is given, and merges a newer local emergency backup. It then repairs fields and hands the
 * task dictionaries to TaskManager and ThemeManager. SyncData copies those dictionaries and the
 * counters held here back into the save, raises the version and uploads it through UnityWrapper.
 * When an upload fails, SyncData writes the JSON to PlayerPrefs under emergency_storage. storage
 * stays null until InitData runs, and SyncData then reports false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using static GameType;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;
using GARRIVAN;

public class StorageManager
{
    static StorageManager _instance;
    private Storage _storage;
    /// <summary>
    /// Last version number handed out: taken from the server in InitData, then raised atomically by
    /// each SyncData.
    /// </summary>
    private int _version = 0;

    /// <summary>
    /// Set once a day has been added, so _setActiveDay adds at most one active day during this
    /// instance's life.
    /// </summary>
    private bool _isAddDay = false;

    /// <summary>
    /// Live counters, copied into the save only by SyncData and the new-save path, and read back
    /// from it by InitData.
    /// </summary>
    private int _bugGunTimes = 0;
    private int _restartGameTimes = 0;

    public Storage storage
    {
        get
        {
            return _storage;
        }
    }
    public static StorageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StorageManager();
                UnityEngine.Debug.Log("====================初始化數據================");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Copies the live counters and task progress into the save, then uploads it. The bool only
    /// says the upload call returned without throwing; the success or failure callback may run
    /// later.
    /// </summary>
    public Task<bool> SyncData()
    {
        // Runs before the null check, which is harmless: _setLastOnlineTime and _setActiveDay both
        // return early when _storage is null.
        _setLastOnlineTime();
        bool isSuccess = false;
        if (_storage == null)
        {
            isSuccess = false;
            // The result is wrapped in a started task so callers can await it. Nothing here waits
            // on the server.
            return Task<bool>.Factory.StartNew(() => { return isSuccess; });
        }

        // These are the same dictionary objects InitData passed to the managers, so progress made
        // since loading is included.
        _storage.taskData = TaskManager.Instance.TaskData;
        _storage.themeTaskData = ThemeManager.Instance.TaskData;
        _storage.bugGunTimes = _bugGunTimes;
        _storage.restartGameTimes = _restartGameTimes;

        // For example, after InitData with version 7 the first sync sends 8 and the next one sends
        // 9.
        int newVersion = Interlocked.Increment(ref _version);
        _storage.version = newVersion;

        // The snapshot is taken once, so both failure paths back up exactly the JSON sent,
        // carrying newVersion.
        var storageJson = JObject.FromObject(_storage);

        try
        {
            UnityWrapper.updateArchiveInfo(storageJson, newVersion, false, (code, msg, data, strData) =>
            {
                UnityEngine.Debug.Log("SyncData Success");
            }, (code, msg) =>
            {
                // A failure the server reports later keeps the save as the emergency backup too,
                // written on the main thread.
                Loom.QueueOnMainThreadWithDely(() =>
                {
                    UnityEngine.Debug.LogError("SyncData Fail " + code + " " + msg);
                    // Serializing the JObject gives the same JSON text, which InitData reads back
                    // as a Storage.
                    PlayerPrefs.SetString("emergency_storage", JsonConvert.SerializeObject(storageJson));
                    PlayerPrefs.Save();
                }, 0);
            });
            // This is set as soon as the call returns. The failure callback never changes it.
            isSuccess = true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            PlayerPrefs.SetString("emergency_storage", JsonConvert.SerializeObject(storageJson));
            PlayerPrefs.Save();
            isSuccess = false;
        }

        return Task<bool>.Factory.StartNew(() => { return isSuccess; });
    }
    /// <summary>
    /// data is the server save, or null for a new player. version is the server's version counter.
    /// Task managers and theme data are set up at the end on both paths.
    /// </summary>
    public void InitData(JObject data, int version)
    {
        if (data != null)
        {
            _storage = data.ToObject<Storage>();
            // Example: server save at version 5 and backup at 6 means the backup is used. The key
            // is deleted either way, so a backup is considered only once.
            if (PlayerPrefs.HasKey("emergency_storage"))
            {
                var backupJson = PlayerPrefs.GetString("emergency_storage");
                var backup = JsonConvert.DeserializeObject<Storage>(backupJson);
                if (backup.version > _storage.version)
                {
                    _storage = backup;
                }
                PlayerPrefs.DeleteKey("emergency_storage");
            }
            // The counter follows the version argument, not the version field of whichever save
            // won.
            Interlocked.Exchange(ref _version, version);
            _bugGunTimes = _storage.bugGunTimes;
            _restartGameTimes = _storage.restartGameTimes;

            // Repairs run after the backup merge, so they apply to whichever save was kept.
            _resetArray();
            _resetSkinDic();
            if (_storage.hightGetLevel < 1)
            {
                _storage.hightGetLevel = 1;
            }
            if (_storage.tutorialStep < TutorialStep.fistGame)
            {
                _storage.tutorialStep = TutorialStep.fistGame;
            }
            // Reaching level 9 ends the tutorial whatever step was saved.
            if (_storage.level >= 9 && _storage.tutorialStep != TutorialStep.tutorialEnd)
            {
                _storage.tutorialStep = TutorialStep.tutorialEnd;
            }
            // The setter writes the step back into _storage and refreshes the tutorial UI, so
            // _storage must already be assigned here.
            TutorialStepManager.Instance.tutorialStep = _storage.tutorialStep;
            if (_storage.lastUpdateAwardTime == null)
            {
                _storage.getDiamondCount = 0;
                // The award time is set to 23:59:59 today, stored as text.
                _storage.lastUpdateAwardTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59).ToString();
            }
            if (_storage.gunLevelList == null)
            {
                _storage.gunLevelList = new List<int>();
            }
            if (_storage.taskData == null)
            {
                _storage.taskData = new Dictionary<string, TaskData>();
            }
            if (_storage.themeTaskData == null)
            {
                _storage.themeTaskData = new Dictionary<string, TaskData>();
            }
            // Capped at 50, the same count as the buy-count slots and skinDic keys.
            if (_storage.level > 50)
            {
                _storage.level = 50;
            }
            if (_storage.ActiveDay == 0)
            {
                _storage.ActiveDay = 1;
            }
            // When both values are zero, they are treated as never set and filled with the
            // configured maximum and recovery values.
            if (_storage.themePower == 0 && _storage.themePowerTime == 0)
            {
                _storage.themePower = (int)GameConst.Instance.GetPhysicalStrength["max"];
                _storage.themePowerTime = (int)GameConst.Instance.GetPhysicalStrength["recovery"];
            }
            // UpdateNovicesReward and InitDialData act as one-time flags: once true, these resets
            // are not repeated on later loads.
            if (!_storage.UpdateNovicesReward)
            {
                _storage.UpdateNovicesReward = true;
                _storage.novicesRewardDayCount = 0;
                _storage.canNotSignInNovices = false;
            }
            if (!_storage.InitDialData)
            {
                _storage.InitDialData = true;
                _storage.UpdateDialTime = GameConst.Instance.DialUpdateTime;
                _storage.DialCount = GameConst.Instance.DialMaxCount;
                _storage.DialGunList = new List<int>();
            }
            // Only value 1 is moved on to 2. Every other value is kept.
            if (_storage.OpenSkipStep == 1)
            {
                _storage.OpenSkipStep = 2;
            }
        }
        else
        {
            _storage = new Storage();
            _storage.level = 1;
            _storage.gold = GameConst.Instance.GetDefaultGold;
            _storage.diamond = GameConst.Instance.GetDefaultDiamond;
            _storage.lockCount = 0;
            _storage.power = (int)GameConst.Instance.GetPhysicalStrength["max"];
            _storage.powerTime = (int)GameConst.Instance.GetPhysicalStrength["recovery"];
            _storage.themePower = (int)GameConst.Instance.GetPhysicalStrength["max"];
            _storage.themePowerTime = (int)GameConst.Instance.GetPhysicalStrength["recovery"];
            _storage.gateLevel = 1;
            _storage.hightGetLevel = 1;
            _storage.gunData = new List<GunData>();
            _storage.showGunData = new GunData();
            _storage.showGunData.level = 1;
            // Filled with 1 by the loop below, which also adds skinDic keys 1 to 50.
            _storage.goldBuyCount = new int[50];
            _storage.diamondBuyCount = new int[50];
            // Setting the step writes it into the new _storage, so this must come after the save
            // is created.
            TutorialStepManager.Instance.tutorialStep = TutorialStep.fistGame;
            _storage.isFirstNoGold = false;
            _storage.isFirstGetGold = false;
            _storage.isFirstHightLevelOver = false;
            _storage.getDiamondCount = 0;
            _storage.airDropBoxCount = 0;
            _storage.airDropGunCount = 0;
            _storage.dayCount = 0;
            _storage.ActiveDay = 1;
            _storage.canNotSignIn = false;
            _storage.gunLevelList = new List<int>();
            _storage.taskData = new Dictionary<string, TaskData>();
            _storage.themeTaskData = new Dictionary<string, TaskData>();
            _storage.UpdateNovicesReward = true;

            _storage.InitDialData = true;
            _storage.UpdateDialTime = GameConst.Instance.DialUpdateTime;
            _storage.DialCount = GameConst.Instance.DialMaxCount;
            _storage.DialGunList = new List<int>();

            _storage.skinDic = new Dictionary<int, Dictionary<int, bool>>();
            for (int i = 0; i < 50; i++)
            {
                _storage.goldBuyCount[i] = 1;
                _storage.diamondBuyCount[i] = 1;
                Dictionary<int, bool> gunDic = new Dictionary<int, bool>();
                _storage.skinDic.Add(i + 1, gunDic);
            }
            _storage.lastOnlineTime = DateTime.Now.ToString();
            _storage.lastUpdateAwardTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59).ToString();
            _storage.bugGunTimes = _bugGunTimes;
            _storage.restartGameTimes = _restartGameTimes;
            this.RestCount();
            // Reported only on the new-save path.
            GameConst.Instance.sdkManager.reportUserGuide(1);
        }
        // _initThemeLevelData indexes ConfigManager's theme gate-level config, so that config must
        // already be loaded.
        TaskManager.Instance.Init(_storage.taskData);
        ThemeManager.Instance.InitTask(_storage.themeTaskData);
        this._setActiveDay();
        this._initThemeLevelData();
    }

    /// <summary>
    /// Resizes each buy-count array to 50, keeping values by index and filling new slots with 1. A
    /// longer array is cut to its first 50. Example: 45 saved entries keep indices 0–44 and get 1
    /// at 45–49.
    /// </summary>
    private void _resetArray()
    {
        if (_storage.diamondBuyCount.Length != 50)
        {
            int[] newArray = new int[50];
            for (int i = 0; i < newArray.Length; i++)
            {
                if (i < _storage.diamondBuyCount.Length)
                {
                    newArray[i] = _storage.diamondBuyCount[i];
                }
                else
                {
                    newArray[i] = 1;
                }
            }
            _storage.diamondBuyCount = newArray;
        }
        if (_storage.goldBuyCount.Length != 50)
        {
            int[] newArray = new int[50];
            for (int i = 0; i < newArray.Length; i++)
            {
                if (i < _storage.goldBuyCount.Length)
                {
                    newArray[i] = _storage.goldBuyCount[i];
                }
                else
                {
                    newArray[i] = 1;
                }
            }
            _storage.goldBuyCount = newArray;
        }
    }

    /// <summary>
    /// Adds a locked entry with gate and highest level 1 for each missing theme except End.
    /// FruitTheme is always unlocked, and DrinkTheme is unlocked from active day 2.
    /// </summary>
    private void _initThemeLevelData()
    {
        if (_storage.themeLevelData == null)
        {
            _storage.themeLevelData = new Dictionary<Theme, ThemeLevelData>();
        }
        
        foreach (var theme in Enum.GetValues(typeof(Theme)))
        {
            if (_storage.themeLevelData.ContainsKey((Theme)theme) == false && (Theme)theme != Theme.End)
            {
                var data = new ThemeLevelData();
                data.GateLevel = 1;
                data.HightGetLevel = 1;
                data.IsLock = true;
                _storage.themeLevelData.Add((Theme)theme, data);
            }
        }
        if (_storage.themeLevelData[Theme.FruitTheme].IsLock)
        {
            _storage.themeLevelData[Theme.FruitTheme].IsLock = false;
        }
        if (_storage.ActiveDay >= 2 && _storage.themeLevelData[Theme.DrinkTheme].IsLock)
        {
            _storage.themeLevelData[Theme.DrinkTheme].IsLock = false;
        }
        // 修復重大bug
        if (_storage.themeLevelData[Theme.FruitTheme].HightGetLevel > ConfigManager.Instance.themeGateLevelConfig[Theme.FruitTheme].Count)
        {
            _storage.themeLevelData[Theme.FruitTheme].HightGetLevel = ConfigManager.Instance.themeGateLevelConfig[Theme.FruitTheme].Count;
        }
        if (_storage.themeLevelData[Theme.DrinkTheme].HightGetLevel > ConfigManager.Instance.themeGateLevelConfig[Theme.DrinkTheme].Count)
        {
            _storage.themeLevelData[Theme.DrinkTheme].HightGetLevel = ConfigManager.Instance.themeGateLevelConfig[Theme.DrinkTheme].Count;
        }
    }

    /// <summary>
    /// Adds keys from Count+1 to 50 with empty inner dictionaries; for example, 47 entries get keys
    /// 48, 49 and 50. With 50 or more entries nothing is added.
    /// </summary>
    private void _resetSkinDic()
    {
        if (_storage.skinDic == null)
        {
            _storage.skinDic = new Dictionary<int, Dictionary<int, bool>>();
        }
        if (_storage.skinDic.Count != 50)
        {
            for (int i = _storage.skinDic.Count + 1; i <= 50; i++)
            {
                Dictionary<int, bool> gunDic = new Dictionary<int, bool>();
                _storage.skinDic.Add(i, gunDic);
            }
        }
    }

    private void _setLastOnlineTime()
    {
        // The active day is checked against the old lastOnlineTime before it is overwritten below.
        _setActiveDay();
        DateTime currentTime = DateTime.Now;
        DateTime lastTime = new DateTime();
        if (_storage == null || _storage.lastOnlineTime == null)
        {
            return;
        }
        DateTime.TryParse(_storage.lastOnlineTime, out lastTime);
        // The stored time only moves forward. If the clock reads earlier than the saved time, the
        // saved text is kept. A failed parse leaves DateTime.MinValue, so the current time
        // replaces it.
        _storage.lastOnlineTime = DateTime.Compare(currentTime, lastTime) > 0 ? currentTime.ToString() : _storage.lastOnlineTime;
    }

    /// <summary>
    /// Adds one active day when today is a later calendar day than the last online day, and resets
    /// TranCount. A gap of several days still adds only one.
    /// </summary>
    private void _setActiveDay()
    {
        if (_storage == null || _storage.lastOnlineTime == null || _isAddDay)
        {
            return;
        }
        DateTime currentTime = DateTime.Now;
        DateTime lastTime = new DateTime();
        // A failed parse leaves DateTime.MinValue, so the day gap is large and a day is added.
        DateTime.TryParse(_storage.lastOnlineTime, out lastTime);
        // Whole calendar days, so Dec 31 to Jan 1 counts as a new day.
        if ((currentTime.Date - lastTime.Date).Days >= 1 && !_isAddDay)
        {
            _isAddDay = true;
            _storage.ActiveDay++;
            // TranCount is reset together with each newly added day.
            _storage.TranCount = 0;
        }
    }

    /// <summary>
    /// Zeroes the per-day video, ad, trial, revive and airdrop counters in the save. InitData calls
    /// it for a new save.
    /// </summary>
    public void RestCount()
    {
        _storage.noGoldVideoSuccesCount = 0;
        _storage.trainModelVideoSuccesCount = 0;
        _storage.diamondSpeedUpCount = 0;
        _storage.videoSpeedUpCount = 0;
        _storage.offlineVideoSuccesCount = 0;
        _storage.airDropVideoSuccesCount = 0;
        _storage.freeGetVideoSuccesCount = 0;
        // 新增試用和重加
        _storage.TryOutGunCount = 0;
        _storage.RebronCount = 0;
        // 宝箱抽枪次数
        _storage.openAirDropCout = 0;
        // 休息厅和训练墙每次进入主界面强制弹出插屏广告的次数
        _storage.WorkShopFullAdCount = 0;
        _storage.TrainFullAdCount = 0;
        // 休息厅和训练墙插屏广告自动发放奖励次数
        _storage.WorkShopFullAdAutoCount = 0;
        _storage.TrainFullAdAutoCount = 0;
        // 主题关卡插屏广告自动发放奖励次数
        _storage.ThemeFullAdAutoCount = 0;
    }

    /// <summary>
    /// Held here and reaches the save only at the next SyncData.
    /// </summary>
    public int BugGunTimes
    {
        set { _bugGunTimes = value; }
        get { return _bugGunTimes; }
    }

    public int restartGameTimes
    {
        set { _restartGameTimes = value; }
        get { return _restartGameTimes; }
    }
}
