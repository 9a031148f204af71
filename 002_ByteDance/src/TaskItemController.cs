/*
 * Renders one row of the task list and lets the player claim its diamond prize after a reward
 * video. SetTaskView picks one of three buttons from the task data. A claim adds the prize, asks
 * TaskManager to record it and re-renders the row from the data it returns, then refreshes the
 * task red dot. _isPlaying marks that this row started the video, so SDK verify callbacks for
 * other rows are ignored.
 */
using System;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class TaskItemController : MonoBehaviour
{
    public Text TaskName;
    public Text TaskDesc;
    public Text ProgressTex;
    public Slider TaskProgress;
    public Button CanGetButton;
    public Button GetButton;
    public Button OverGetButton;
    public Text CanGetButtonText;
    public Text GetButtonText;

    private TaskData _taskData;
    private string _videoCode = "TASK_ITEM_SLOT_ID"; // 看任务领钻石
    private bool _canClick = true;
    private bool _isPlaying;
    // Start is called before the first frame update
    void Start()
    {
        CanGetButton.onClick.AddListener(_getTaskPrizeClick);
        // These two buttons give no reward and only explain why the row cannot be claimed.
        GetButton.onClick.AddListener(() => {
            GloablCanvasManager.Instance.ShowTips("任务尚未完成");
        });

        OverGetButton.onClick.AddListener(() => {
            GloablCanvasManager.Instance.ShowTips("任务奖励已领取，明天再来");
        });
    }

    void OnEnable() {
        BUAdManager.Instance.OnRewardVerify += _getTaskPrizeReward;
    }

    void OnDisable() {
        BUAdManager.Instance.OnRewardVerify -= _getTaskPrizeReward;
    }

    public void SetTaskView(TaskData data) {
        _taskData = data;
        TaskName.text = data.taskName;
        TaskDesc.text = data.taskDesc;
        // A negative times value means the full count: with needTimes 5 and times -1 the row shows
        // "5/5" and a full bar.
        float currTimes = data.times >= 0 ? data.times : data.needTimes;
        ProgressTex.text = currTimes + "/" + data.needTimes;
        TaskProgress.value = currTimes/(float)data.needTimes;
        CanGetButtonText.text = "领取 +" + data.prizeNum;
        GetButtonText.text = "领取 +" + data.prizeNum;

        // A claimable prize shows the claim button. Otherwise a negative times shows the over
        // button, and anything else shows the not-finished button.
        if (data.canReceivePrize) {
            CanGetButton.gameObject.SetActive(true);
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(false);
        } else if (!data.canReceivePrize && data.times < 0) {
            CanGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
        } else {
            CanGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
        }
    }

    private void _getTaskPrizeClick() {
        if (!_canClick)
        return;
        _canClick = false;
        // Marks this row as the one waiting on a video, so the verify handler acts only for it.
        _isPlaying = true;

        GameConst.Instance.sdkManager.showRewardVideo("topic_mission", () => {
            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            Game2dController.Instance.AddDiamond(_taskData.prizeNum);
            // The row is redrawn from the data TaskManager returns, which switches the visible
            // button after the claim.
            TaskData data = TaskManager.Instance.GetTaskPrize(_taskData.type);
            SetTaskView(data);
            GloablCanvasManager.Instance.RewardTips(_taskData.prizeNum, EarnDialogController.EarnType.DIAMOND);
            Game2dController.Instance.TaskRedPoint.SetActive(TaskManager.Instance.showRedDot());
            _canClick = true;
        });
    }

    ///////////////////////////临时视频回调
    public void _onVideoClose(string code, RewardVideoAd rewardAD) {
        if (_isPlaying && code.Equals(_videoCode)) {
            _isPlaying = false;
        }
    }

    private void _getTaskPrizeReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardNam) {
        // Both the pending flag and the slot code must match, since every enabled row receives the
        // same SDK callbacks.
        if (_isPlaying && code.Equals(_videoCode)) {
            if (verify) {
                AudioManager.Instance.PlayEffect(AudioName.get_reward);
                Game2dController.Instance.AddDiamond(_taskData.prizeNum);
                TaskData data = TaskManager.Instance.GetTaskPrize(_taskData.type);
                SetTaskView(data);
                GloablCanvasManager.Instance.RewardTips(_taskData.prizeNum, EarnDialogController.EarnType.DIAMOND);
                Game2dController.Instance.TaskRedPoint.SetActive(TaskManager.Instance.showRedDot());
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
            _isPlaying = false;
        }
        // Clicks are re-enabled even when the callback belongs to another row or slot.
        _canClick = true;
    }
}
