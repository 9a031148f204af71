/*
 * Dialog that opens an air-drop box, either for free on the first tutorial pass or after a
 * rewarded video. Init must be given the AirDropController before any grant, because _getAward
 * uses it to reset counts and press the air-drop button. Start shows FirstGetButton only when the
 * tutorial is at openAirDropBox and FirstAirDropCtrl is 0; a click on it grants at once. Otherwise
 * the click plays a video through sdkManager. A reward can also arrive through the BUAdManager
 * verify event, which is subscribed while the dialog is enabled. _isGet lets _getAward grant once
 * per dialog, and _setTutorial then advances the tutorial.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class AirDropDialogController : MonoBehaviour
{
    public Button GetButton;
    public Button FirstGetButton;
    public Button CloseButton;
    private AirDropController _airDropController;
    private Task<RewardVideoAd> _loadTask;

    bool _isGet;

    // Start is called before the first frame update
    void Start()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox)
        {
            // Reports guide step 206 each time the dialog opens during this tutorial step.
            GameConst.Instance.sdkManager.reportUserGuide(206);
        }
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox && GameConst.Instance.FirstAirDropCtrl == 0)
        {
            FirstGetButton.gameObject.SetActive(true);
            GetButton.gameObject.SetActive(false);
        }
        else
        {
            FirstGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(true);
        }
        AnalysisManager.Instance.TriggerCustomEvent("air_box", new System.Collections.Generic.Dictionary<string, string>
            {
                { "state", "open" }
            });
        CloseButton.onClick.AddListener(() =>
        {
            AnalysisManager.Instance.TriggerCustomEvent("air_box", new System.Collections.Generic.Dictionary<string, string>
            {
                { "state", "close" }
            });
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox)
            {
                // Closing without claiming during the tutorial reports 5001 in place of the 207
                // that _setTutorial sends after a grant.
                GameConst.Instance.sdkManager.reportUserGuide(5001);
            }
            Destroy(gameObject);
        });

        GetButton.onClick.AddListener(_getAirdropClick);
        FirstGetButton.onClick.AddListener(_getAirdropClick);
    }

    #region 领取空投箱奖励
    private string _videoCode = "YOUR_AIRDROP_REWARD_AD_SLOT_ID";
    private bool _canClick = true;
    private void OnEnable()
    {
        ElreRel.BUAdManager.Instance.OnRewardVerify += _getAirdropReward;
        ElreRel.BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }


    private void OnDisable()
    {
        ElreRel.BUAdManager.Instance.OnRewardVerify -= _getAirdropReward;
        ElreRel.BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }

    public void Init(AirDropController airDropController)
    {
        _airDropController = airDropController;
    }

    void _getAward()
    {
        // This guard keeps the grant to one, since both the video callback and a verified event
        // can reach here for the same dialog.
        if (_isGet)
        {
            return;
        }
        _isGet = true;
        AudioManager.Instance.PlayEffect(AudioName.get_reward);
        AirDropManager.Instance.OpenAirDropBox();
        _airDropController.InitCount();
        _airDropController.ClickAirDropButton();
        GloablCanvasManager.Instance.ShowTips("空投箱开启成功");
        Destroy(gameObject);
        // Destroy only removes the object at the end of the frame, so _setTutorial still runs on
        // this live instance.
        _setTutorial();
    }



    void _getAirdropClick()
    {
        if (!_canClick)
        {
            return;
        }
        _canClick = false;
        AnalysisManager.Instance.TriggerCustomEvent("air_box",new System.Collections.Generic.Dictionary<string, string>
            {
                { "state", "click" }
            });
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox && GameConst.Instance.FirstAirDropCtrl == 0)
        {
            // The free tutorial grant skips the video, and _getAward then destroys the dialog.
            _getAward();
        }
        else
        {
            GameConst.Instance.sdkManager.showRewardVideo("airprop", () =>
            {
                _getAward();
                _canClick = true;
                // The success counter grows in this callback and also in _getAirdropReward on a
                // verified event.
                StorageManager.Instance.storage.airDropVideoSuccesCount++;
            });
        }
    }

    private void _getAirdropReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
    {
        if (code.Equals(_videoCode))
        {
            if (verify)
            {
                StorageManager.Instance.storage.airDropVideoSuccesCount++;
                // Logs the running count; for example, the third verified video sends state
                // video_3.
                AnalysisManager.Instance.TriggerCustomEvent("air_box", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "state", "video_" + StorageManager.Instance.storage.airDropVideoSuccesCount }
                });
                _getAward();
            }
            else
            {
                // An unverified video still grants the box during openAirDropBox when
                // FirstAirDropCtrl is 1. Otherwise a tip reports that no reward is given.
                if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox && GameConst.Instance.FirstAirDropCtrl == 1)
                {
                    _getAward();
                }
                else
                {
                    GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
                }
            }
        }
        // Reset for any slot code, so the Get button works again even after another slot's event.
        _canClick = true;
    }

    public void _onVideoClose(string code, RewardVideoAd rewardAD)
    {
    }

    #endregion


    void _setTutorial()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox)
        {
            GameConst.Instance.sdkManager.reportUserGuide(207);
            // Moves the tutorial from openAirDropBox to getAirDropGun. The tutorialEnd check below
            // is therefore true only for a box opened after the tutorial is over.
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.getAirDropGun;
        }
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.tutorialEnd)
        {
            _airDropController.ShowTips();
        }
    }

}
