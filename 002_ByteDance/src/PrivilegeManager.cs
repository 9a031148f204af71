using System.Collections.Generic;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class PrivilegeManager
{
    public enum PrivilegeType { gain, depreciate }
    public class PrivilegeData
    {
        public PrivilegeType type;
        public int level;
        public double cost;
        public float gate;
    }
    private static PrivilegeManager _instance;
    public static PrivilegeManager Instance => _instance ?? (_instance = new PrivilegeManager());
    public List<PrivilegeData> dataList = new List<PrivilegeData>();
    public List<PrivilegeData> gainDataList = new List<PrivilegeData>();
    public List<PrivilegeData> depreciateDataList = new List<PrivilegeData>();
    public float gainGate => 1f;
    public float depreciateGate => 0f;
    public void UpdateGainGate() { }
    public void UpdateDepreciateGate() { }
    public void SortPrivilegeData() { }
}
