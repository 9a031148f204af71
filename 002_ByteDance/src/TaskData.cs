/// <summary>
/// One daily or theme task, kept in the save (storage.taskData / themeTaskData) and filled from the
/// task config by TaskManager and ThemeManager. times counts progress up to needTimes and is -1 once
/// the prize was claimed; canReceivePrize is set while a finished task waits for its claim.
/// </summary>
public class TaskData
{
    public string key;
    public string type;
    public string taskName;
    public string taskDesc;
    public string prizeType;
    public int times;
    public int needTimes;
    public int prizeNum;
    public bool canReceivePrize;
}
