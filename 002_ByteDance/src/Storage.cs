/*
 * Holds the whole player save as plain properties and fields, with no logic of its own.
 * StorageManager fills it in InitData, repairs missing or out-of-range values there, and turns it
 * into JSON with JObject.FromObject to upload it in SyncData.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using static GameType;
using static GameConst;

public class Storage
{
    public int level { get; set; }
    public List<GunData> gunData { get; set; }
    public GunData showGunData { get; set; }
    public double gold { get; set; }
    public int diamond { get; set; }
    public int lockCount { get; set; }
    /// <summary>
    /// Fifty slots, indices 0 to 49, each starting at 1 in a new save. On load, InitData resizes a
    /// saved array of any other length back to 50 and fills the added slots with 1.
    /// </summary>
    public int[] goldBuyCount;
    public int[] diamondBuyCount;
    /// <summary>
    /// Written with DateTime.ToString and read back with DateTime.TryParse, so it uses the current
    /// culture's text format.
    /// </summary>
    public string lastOnlineTime;
    public int power;
    public double powerTime;
    public int themePower;
    public double themePowerTime;
    public int gateLevel;
    public int hightGetLevel;
    public TutorialStep tutorialStep;
    public bool isFirstNoGold;
    public bool isFirstGetGold;
    public bool isFirstHightLevelOver;
    public string lastUpdateAwardTime;
    public int getDiamondCount;
    public bool fristSpeedUp;
    public int airDropBoxCount;
    public int airDropGunCount;
    public List<int> gunLevelList;
    public int openAirDropCout;
    /// <summary>
    /// Raised on each SyncData. On load, an emergency backup replaces the server copy only when its
    /// version is higher.
    /// </summary>
    public int version;
    public int noGoldVideoSuccesCount;
    public int trainModelVideoSuccesCount;
    public int diamondSpeedUpCount;
    public int videoSpeedUpCount;
    public int offlineVideoSuccesCount;
    public int airDropVideoSuccesCount;
    public int freeGetVideoSuccesCount;
    public int dayCount;
    public bool canNotSignIn;
    public int novicesRewardDayCount;
    public bool canNotSignInNovices;
    public Dictionary<string, TaskData> taskData;
    public Dictionary<string, TaskData> themeTaskData;
    public bool SecondTimeTrain;
    public bool ThirdTimeWorkshop;
    public bool ShowThirdLevelGun;
    /// <summary>
    /// Keyed 1 to 50, and each inner dictionary starts empty.
    /// </summary>
    public Dictionary<int, Dictionary<int, bool>> skinDic;
    public int ActiveDay;
    public int TranCount;
    /// <summary>
    /// Holds an entry for every Theme value except End once _initThemeLevelData has run.
    /// </summary>
    public Dictionary<Theme, ThemeLevelData> themeLevelData;
    public bool ShowHelpDialog;
    public bool ShowTomorrowUnlockButton;
    public int TryOutGunCount;
    public int RebronCount;
    public bool UpdateNovicesReward;
    public double UpdateDialTime;
    public int DialCount;
    public List<int> DialGunList;
    public bool InitDialData;
    public int WorkShopFullAdCount;
    public int TrainFullAdCount;
    public int WorkShopFullAdAutoCount;
    public int TrainFullAdAutoCount;
    public int ThemeFullAdAutoCount;
    public int OpenSkipStep;
    public int GainLevel;
    public int DepreciateLevel;
    public int bugGunTimes;
    public int restartGameTimes;
}
