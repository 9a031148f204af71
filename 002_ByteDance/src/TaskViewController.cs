/*
 * Builds the daily task list panel. On start it refreshes award timing, logs an "open" analytics
 * event, wires the close button and creates one item for each entry in the task manager's
 * dictionary. Closing logs a "close" event and destroys the panel. When a positive delay is
 * configured and the SDK's interval check passes, it also queues a half-screen interstitial on the
 * main thread after that delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskViewController : MonoBehaviour
{
    public Button CloseButton;
    public GameObject Content;
    public GameObject TaskItem;
    // Start is called before the first frame update
    void Start()
    {
        DiamondAwardManager.Instance.UpdateAwardTime();
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "open");
        AnalysisManager.Instance.TriggerCustomEvent("daily_mission", analysis);
        CloseButton.onClick.AddListener(Close);
        InitItem();
    }

    public void InitItem()
    {
        Dictionary<string, TaskData> taskdatas = TaskManager.Instance.TaskData;
        foreach (var key in taskdatas.Keys)
        {
            TaskData data = taskdatas[key];
            // Each clone is parented under Content, so the container's layout places it, and the
            // prefab is expected to carry a TaskItemController that receives this entry's data.
            GameObject go = GameObject.Instantiate(TaskItem, Content.transform);
            TaskItemController itemController = go.GetComponent<TaskItemController>();
            itemController.SetTaskView(data);
        }
    }
    private void Close()
    {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", "close");
        AnalysisManager.Instance.TriggerCustomEvent("daily_mission", analysis);
        Destroy(this.gameObject);
        // The queued lambda references only GameConst, not this component, so destroying the panel
        // first does not keep it from running after the delay.
        if (GameConst.Instance.homepage_button_delayed > 0 && GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction())
        {
            Loom.QueueOnMainThreadWithDely(() =>
            {
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button", null);
            }, GameConst.Instance.homepage_button_delayed);
        }
    }
}
