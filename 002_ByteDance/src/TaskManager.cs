/*
 * Tracks daily task progress in a dictionary keyed by task name that is shared with the save. Init
 * merges the saved entries with GameConst's task options. SetTaskTimes counts one completion,
 * GetTaskPrize claims the reward, and RefreshTask clears everything for a new day. A times value
 * of -1 marks a claimed task: it stops further counting and removes the task from the red-dot
 * check. Init also subscribes to verified rewarded-ad callbacks to count the daily_video task,
 * adding one handler per call.
 */
using static GameType;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElreRel;

public class TaskManager
{
    static TaskManager _instance;
    /// <summary>
    /// 单例
    /// </summary>
    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TaskManager();
            }
            return _instance;
        }
    }
    /// <summary>
    /// When Init receives a dictionary, this is that same object, so changes reach the save without
    /// copying.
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
    /// <summary>
    /// 根据任务类型
    /// </summary>
    /// <param name="taskData">任务数据</param>
    public void Init(Dictionary<string, TaskData> taskData)
    {
        if (taskData == null)
        {
            _taskData = new Dictionary<string, TaskData>();
        }
        else
        {
            this._taskData = taskData;
        }
        // Config values are applied again on every Init, so reward, target and text follow the
        // current config while saved times are kept. Saved tasks that are not in the config stay
        // untouched.
        Dictionary<string, JObject> taskOptions = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.GetTaskOption.ToString());
        foreach (string key in taskOptions.Keys)
        {
            JObject value = taskOptions[key];
            if (!_taskData.ContainsKey(key))
            {
                _taskData[key] = new TaskData();
                _taskData[key].times = 0;
                _taskData[key].type = key;
            }
            _taskData[key].prizeNum = (int)value["reward_value"];
            _taskData[key].prizeType = (string)value["type"];
            _taskData[key].needTimes = (int)value["times"];
            _taskData[key].taskDesc = (string)value["desc"];
            _taskData[key].taskName = (string)value["name"];
            _taskData[key].key = key;
            // Example: times 3 with needTimes 3 is claimable again after loading. A claimed task
            // at -1 stays unclaimable.
            if (_taskData[key].times >= _taskData[key].needTimes)
            {
                _taskData[key].canReceivePrize = true;
            }
            else
            {
                _taskData[key].canReceivePrize = false;
            }
        }

        // Only verified rewards count. Exceptions from SetTaskTimes are logged so they don't
        // escape into the ad callback.
        BUAdManager.Instance.OnRewardVerify += (code, rewardAD, verify, rewardNum, rewardName) =>
        {
            try
            {
                if (verify)
                {
                    SetTaskTimes(TaskLoc.daily_video.ToString());
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        };
    }
    /// <summary>
    /// 设置任务时间
    /// </summary>
    /// <param name="loc">任务类型</param>
    public TaskData SetTaskTimes(string loc)
    {
        // Returns the task only on the call that first reaches needTimes, and null otherwise.
        // Example: needTimes 3 and times 2 gives times 3, claimable, dialog flagged and the task
        // returned. A further call gives 4, clamped back to 3, and returns null.
        Debug.Log("设置任务" + loc);
        TaskData completedTask = null;
        if (!_taskData.ContainsKey(loc))
        {
            return completedTask;
        }
        TaskData taskData = _taskData[loc];
        if (taskData == null)
        {
            return completedTask;
        }
        // Claimed tasks sit at -1 and are not counted until RefreshTask.
        if (taskData.times >= 0)
        {
            taskData.times += 1;
        }
        if (taskData.times >= taskData.needTimes && !taskData.canReceivePrize)
        {
            taskData.times = taskData.needTimes;
            taskData.canReceivePrize = true;
            // These fields tell the tutorial layer which completion dialog to show. Only
            // daily_merger opens its dialog immediately.
            TutorialStepManager.Instance.showTaksDialog = true;
            TutorialStepManager.Instance.taskData = taskData;
            TutorialStepManager.Instance.taskType = TaskType.everyday;
            if (loc == TaskLoc.daily_merger.ToString())
            {
                Game2dController.Instance.ShowTaskCompeleteDialog();
            }
            completedTask = taskData;
        }
        else if (taskData.times >= taskData.needTimes)
        {
            taskData.times = taskData.needTimes;
        }
        return completedTask;
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="loc">领取奖励类型</param>
    public TaskData GetTaskPrize(string loc)
    {
        // A known key returns its task whether or not a claim happened, so the return value alone
        // does not show a claim. An unknown key returns null.
        if (_taskData.ContainsKey(loc))
        {
            TaskData taskData = _taskData[loc];
            if (taskData.canReceivePrize)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("state", loc);
                AnalysisManager.Instance.TriggerCustomEvent("daily_mission", param);
                taskData.canReceivePrize = false;
                // -1 blocks further counting and clears the task from showRedDot.
                taskData.times = -1;
            }
            return taskData;
        }
        return null;
    }
    /// <summary>
    /// 是否有可领取奖励
    /// </summary>
    public bool IsCanGetTask()
    {
        // True when at least one task is claimable.
        bool canGet = false;
        foreach (string key in _taskData.Keys)
        {
            if(_taskData[key].canReceivePrize)
            {
                canGet = true;
            }
        }
        return canGet;
    }
    /// <summary>
    /// 刷新，用于隔天
    /// </summary>
    public void RefreshTask()
    {
        // Resets claimed tasks too, making every task countable again.
        foreach (string key in _taskData.Keys)
        {
            var data = _taskData[key];
            data.times = 0;
            data.canReceivePrize = false;
        }
    }
    /// <summary>
    /// 是否显示红点
    /// </summary>
    /// <returns></returns>
    public bool showRedDot()
    {
        // True when any task is unclaimed (times 0 or more), including tasks with no progress yet.
        bool hasUnclaimed = false;
        foreach(string key in _taskData.Keys)
        {
            if (_taskData[key].times >= 0)
            {
                hasUnclaimed = true;
            }
        }
        return hasUnclaimed;
    }
}
