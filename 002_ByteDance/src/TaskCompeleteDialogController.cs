/*
 * Shows the completed-task prompt for the task currently held by TutorialStepManager and logs
 * open, close and success events keyed by that task's key. Claiming plays a reward video, then
 * pays the prize through ThemeManager for theme tasks or TaskManager otherwise, adds the prize as
 * diamonds and closes. Closing without claiming shows a tip naming where the reward can still be
 * collected, chosen by the same task type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union;
using ElreRel;

public class TaskCompeleteDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GetButton;

    public Text TaskDsc;
    public Text AwardCount;

    private string _videoCode = "TASK_COMPLETE_SLOT_ID"; // 任务
    private bool _canClick = true;

    Task<RewardVideoAd> _loadTask;

    void Start() {
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        // The task is read from TutorialStepManager rather than passed in, so it must be set
        // before this dialog starts.
        analysis.Add("state", TutorialStepManager.Instance.taskData.key + "_open");
        AnalysisManager.Instance.TriggerCustomEvent("mission_done_tips", analysis);
        CloseButton.onClick.AddListener(_clickCloseButton);
        GetButton.onClick.AddListener(_clickGetButton);

        TaskDsc.text = TutorialStepManager.Instance.taskData.taskDesc;
        AwardCount.text = "+" + TutorialStepManager.Instance.taskData.prizeNum;
    }
    
    /// <summary>
    /// The verify handler is attached only while enabled, so a closed prompt cannot pay for a later
    /// video.
    /// </summary>
    void OnEnable() {
        BUAdManager.Instance.OnRewardVerify += _getReward;
        BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    void OnDisable() {
        BUAdManager.Instance.OnRewardVerify -= _getReward;
        BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    private void _clickCloseButton() {
        if (TutorialStepManager.Instance.taskType == GameType.TaskType.theme) {
            GloablCanvasManager.Instance.ShowTips("在“枪神挑战”里，可继续领取奖励");
        } else {
            GloablCanvasManager.Instance.ShowTips("在“任务”里，可继续领取奖励");
        }

        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", TutorialStepManager.Instance.taskData.key + "_close");
        AnalysisManager.Instance.TriggerCustomEvent("mission_done_tips", analysis);
        Destroy(this.gameObject);
    }

    private void _clickGetButton() {
        // While a video is pending, further taps are ignored until the callback or verify handler
        // resets _canClick.
        if (!_canClick)
        return;

        _canClick = false;
        GameConst.Instance.sdkManager.showRewardVideo("mission", () =>{
            _getAward();

            AudioManager.Instance.PlayEffect(AudioName.get_reward);
            _canClick = true;
        });
    }

    private void _getReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardNam) {
        // Only this dialog's slot code pays. Any other code still re-enables clicks below.
        if (code.Equals(_videoCode)) {
            if (verify) {
                _getAward();
            } else {
                GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
            }
        }
        _canClick = true;
    }

    /// <summary>
    /// The task type picks which manager records the claim. Both branches then add the same
    /// prizeNum as diamonds and close the prompt.
    /// </summary>
    private void _getAward() {
        if (TutorialStepManager.Instance.taskType == GameType.TaskType.theme) {
            ThemeManager.Instance.GetTaskPrize(TutorialStepManager.Instance.taskData.type);
        } else {
            TaskManager.Instance.GetTaskPrize(TutorialStepManager.Instance.taskData.type);
        }
        Dictionary<string, string> analysis = new Dictionary<string, string>();
        analysis.Add("state", TutorialStepManager.Instance.taskData.key + "_success");
        AnalysisManager.Instance.TriggerCustomEvent("mission_done_tips", analysis);
        _canClick = true;
        AudioManager.Instance.PlayEffect(AudioName.get_reward);
        Game2dController.Instance.AddDiamond(TutorialStepManager.Instance.taskData.prizeNum);
        GloablCanvasManager.Instance.RewardTips(TutorialStepManager.Instance.taskData.prizeNum, EarnDialogController.EarnType.DIAMOND);

        Destroy(this.gameObject);
    }

    ///////////////////////////临时视频回调
    public void _onVideoClose(string code, RewardVideoAd rewardAD) {
        if (code.Equals(_videoCode)) {
        } 
    }
}
