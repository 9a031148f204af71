// SKELETON (issue 6): members from the callers; behaviour still to be written.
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
