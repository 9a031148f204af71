/*
 * Holds per-theme settings, the current theme and theme task progress. Init registers the Fruit
 * and Drink themes with unlock levels from GameConst. It makes Drink current when its saved level
 * data is unlocked, so StorageManager.InitData must run first. InitTask and the task methods
 * mirror TaskManager, counting on the current theme's task key. GetLevelIndex and ResetHightLevel
 * locate the saved gate level inside the current theme's gate-level groups, moving HightGetLevel
 * to the group that holds it.
 */
using static GameType;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager
{
    public struct ThemeData
    {
        public int UnlockLevel;
        public string SceneName;
        public string ShowName;
        public string TaskKey;
    };
    /// <summary>
    /// Filled by Init with Dictionary.Add, so a second Init call throws on the duplicate keys.
    /// </summary>
    private Dictionary<Theme, ThemeData> _themeData = new Dictionary<Theme, ThemeData>();
    /// <summary>
    /// Starts as FruitTheme. Theme.End makes SetTaskTimes do nothing.
    /// </summary>
    private Theme _myTheme = Theme.FruitTheme;
    static ThemeManager _instance;
    private bool _showThemeDialog;
    public static ThemeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ThemeManager();
            }
            return _instance;
        }
    }

    public bool ShowThemeDialog
    {
        get { return _showThemeDialog; }
        set { _showThemeDialog = value; }
    }

    /// <summary>
    /// The same object as the save's themeTaskData when InitTask is given one, so progress is saved
    /// by SyncData.
    /// </summary>
    private Dictionary<string, TaskData> _taskData;
    /// <summary>
    /// 任务数据
    /// </summary>
    public Dictionary<string, TaskData> TaskData
    {
        get
        {
            return this._taskData;
        }
    }

    public Dictionary<Theme, ThemeData> themeData
    {
        get { return this._themeData; }
    }

    public Theme MyTheme
    {
        get { return _myTheme; }
        set { _myTheme = value; }
    }
    public void Init()
    {
        ThemeData fruitData = new ThemeData();
        fruitData.UnlockLevel = (int)GameConst.Instance.GetThemeUnlockLevel["daily_fruits"];
        fruitData.SceneName = "FruitshopScene";
        fruitData.ShowName = "水果主题";
        fruitData.TaskKey = "daily_fruits";
        _themeData.Add(Theme.FruitTheme, fruitData);

        ThemeData drinkData = new ThemeData();
        drinkData.UnlockLevel = (int)GameConst.Instance.GetThemeUnlockLevel["daily_drink"];
        drinkData.SceneName = "DrinkshopScene";
        drinkData.ShowName = "冷饮主题";
        drinkData.TaskKey = "daily_drink";
        _themeData.Add(Theme.DrinkTheme, drinkData);
        // Relies on _initThemeLevelData having added a DrinkTheme entry.
        if(!StorageManager.Instance.storage.themeLevelData[Theme.DrinkTheme].IsLock)
        {
            _myTheme = Theme.DrinkTheme;
        }
    }

    /// <summary>
    /// 根据任务类型
    /// </summary>
    /// <param name="taskData">任务数据</param>
    public void InitTask(Dictionary<string, TaskData> taskData)
    {
        if (taskData == null)
        {
            _taskData = new Dictionary<string, TaskData>();
        }
        else
        {
            this._taskData = taskData;
        }
        // Config values are applied again on each call, while saved times are kept. times of at
        // least needTimes makes a task claimable, and -1 marks it claimed.
        Dictionary<string, JObject> taskOptions = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.GetThemeTaskOption.ToString());
        foreach (string key in taskOptions.Keys)
        {
            JObject option = taskOptions[key];
            if (!_taskData.ContainsKey(key))
            {
                _taskData[key] = new TaskData();
                _taskData[key].times = 0;
                _taskData[key].type = key;
            }
            _taskData[key].prizeNum = (int)option["reward_value"];
            _taskData[key].prizeType = (string)option["type"];
            _taskData[key].needTimes = (int)option["times"];
            _taskData[key].taskDesc = (string)option["desc"];
            _taskData[key].taskName = (string)option["name"];
            _taskData[key].key = key;
            if (_taskData[key].times >= _taskData[key].needTimes)
            {
                _taskData[key].canReceivePrize = true;
            }
            else
            {
                _taskData[key].canReceivePrize = false;
            }
        }
    }

    /// <summary>
    /// 领取奖励(主题任务广告)
    /// </summary>
    public TaskData GetTaskPrize(string loc)
    {
        if (_taskData.ContainsKey(loc))
        {
            TaskData taskData = _taskData[loc];
            if (taskData.canReceivePrize)
            {
                taskData.canReceivePrize = false;
                taskData.times = -1;
            }
            return taskData;
        }
        return null;
    }

    /// <summary>
    /// 刷新，用于隔天
    /// </summary>
    public void RefreshTask()
    {
        foreach (string key in _taskData.Keys)
        {
            var data = _taskData[key];
            data.times = 0;
            data.canReceivePrize = false;
        }
    }

    /// <summary>
    /// 设置任务时间
    /// </summary>
    public TaskData SetTaskTimes()
    {
        // Counts on the task named by the current theme's TaskKey, so Init must have registered
        // that theme. Example: needTimes 5 and times 4 gives 5, claimable, and the task is
        // returned. Later calls stay at 5 and return null.
        TaskData completedTask = null;
        if (_myTheme == Theme.End)
        {
            return completedTask;
        }
        if (!_taskData.ContainsKey(_themeData[_myTheme].TaskKey))
        {
            return completedTask;
        }
        Debug.Log("设置任务" + _myTheme);
        TaskData taskData = _taskData[_themeData[_myTheme].TaskKey];
        if (taskData == null)
        {
            return completedTask;
        }
        if (taskData.times >= 0)
        {
            taskData.times += 1;
        }
        if (taskData.times >= taskData.needTimes && !taskData.canReceivePrize)
        {
            taskData.times = taskData.needTimes;
            taskData.canReceivePrize = true;
            TutorialStepManager.Instance.showTaksDialog = true;
            TutorialStepManager.Instance.taskData = taskData;
            // Marks the pending dialog as a theme task rather than a daily one.
            TutorialStepManager.Instance.taskType = TaskType.theme;
            completedTask = taskData;
        }
        else if (taskData.times >= taskData.needTimes)
        {
            taskData.times = taskData.needTimes;
        }
        return completedTask;
    }

    public GameLevel GetThemeGameLevel(int level)
    {
        // Indexes the current theme's config directly by level.
        return ConfigManager.Instance.themeGameLevelConfig[_myTheme][level];
    }

    public bool IsDiamdiond(int level)
    {
        // True when level is the last entry of the group at HightGetLevel. Example: group [4, 5,
        // 6] gives true only for 6.
        var gateLevels = ConfigManager.Instance.themeGateLevelConfig[_myTheme][StorageManager.Instance.storage.themeLevelData[_myTheme].HightGetLevel];
        return gateLevels[gateLevels.Count - 1] == level;
    }
    /// <summary>
    /// 获得递进索引
    /// </summary>
    public int GetLevelIndex()
    {
        // Returns the position of the saved GateLevel within the group at HightGetLevel; the last
        // match wins. If the group lacks it, HightGetLevel moves to the group holding it and the
        // search repeats. A GateLevel that is in no group gives -1.
        List<int> levelList = ConfigManager.Instance.themeGateLevelConfig[_myTheme][StorageManager.Instance.storage.themeLevelData[_myTheme].HightGetLevel];
        int levelIndex = -1;
        for(int i = 0; i < levelList.Count; i++)
        {
            if(levelList[i] == StorageManager.Instance.storage.themeLevelData[_myTheme].GateLevel)
            {
                levelIndex = i;
            }
        }
        if(levelIndex == -1)
        {
            int hightGetLevel = StorageManager.Instance.storage.themeLevelData[_myTheme].HightGetLevel;
            ResetHightLevel();
            if(StorageManager.Instance.storage.themeLevelData[_myTheme].HightGetLevel != hightGetLevel)
            {
                // This recursion runs only when ResetHightLevel changed HightGetLevel. It only
                // moves it to a group containing GateLevel, so the second search finds it.
                // Example: GateLevel 7 and group 2 = [4, 5, 6], group 3 = [7, 8] moves to 3 and
                // returns 0.
                levelIndex = GetLevelIndex();
            }
        }
        return levelIndex;
    }

    /// <summary>
    /// 重置最高等级记录表
    /// </summary>
    public void ResetHightLevel()
    {
        // break exits only the inner loop, so when GateLevel appears in several groups the last
        // one enumerated wins. With no match, HightGetLevel is left unchanged.
        foreach (var group in ConfigManager.Instance.themeGateLevelConfig[_myTheme])
        {
            foreach (var value in group.Value)
            {
                if (value == StorageManager.Instance.storage.themeLevelData[_myTheme].GateLevel)
                {
                    StorageManager.Instance.storage.themeLevelData[_myTheme].HightGetLevel = group.Key;
                    break;
                }
            }
        }
    }
}
