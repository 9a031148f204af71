/*
 * Offers a revive after a lost level in exchange for watching a rewarded video. Init must run
 * before any tap, because it stores the level controller that both buttons use. Analytics events
 * record open, success and close. While enabled, the dialog holds Time.timeScale at 0; Destroy
 * disables it, so both reviving and closing restore normal time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ByteDance.Union;
using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class RebronDialogController : MonoBehaviour
{
	public Button CloseButton;

	public Button GoOnButton;

	private LevelBaseSceneController _levelBaseSceneController;

	private Task<RewardVideoAd> _loadTask;

	private bool _canClick = true;

	private string _videoCode = "REVIVE_REWARD_VIDEO_SLOT_ID";
	
	public void Init(LevelBaseSceneController levelBaseSceneController)
	{
		var analysisData = new Dictionary<string, string>();
		analysisData.Add("state", "open");
		AnalysisManager.Instance.TriggerCustomEvent("reborn", analysisData);
		_levelBaseSceneController = levelBaseSceneController;
		CloseButton.onClick.AddListener(_clickCloseButton);
		GoOnButton.onClick.AddListener(_clickGoOnButton);
	}

	private void _clickGoOnButton()
	{
		// Ignores taps until the video callback or the verify event re-enables the button.
		if (!_canClick)
		{
			return;
		}
		
		_canClick = false;
		
		GameConst.Instance.sdkManager.showRewardVideo("challenge_lose_revive", () =>
		{
			_reborn();
			_canClick = true;
		});

	}

	private void _getVideoReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
	{
		// Only a verified reward from the revive slot revives the player, but any event re-enables
		// the button.
		if (code.Equals(_videoCode))
		{
			if (verify)
			{
				_reborn();
			}
			else
			{
				GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
			}
		}

		_canClick = true;
	}

	private void _reborn()
	{
		// The revive is counted in storage before Reborn is called on the level controller.
		StorageManager.Instance.storage.RebronCount++;
		_levelBaseSceneController.Reborn();
		var analysisData = new Dictionary<string, string>();
		analysisData.Add("state", "success");
		AnalysisManager.Instance.TriggerCustomEvent("reborn",analysisData);
		Destroy(gameObject);
	}

	private void _clickCloseButton()
	{
		// Declining the revive opens the settlement dialog.
		_levelBaseSceneController.UIController.OpenSettlementDialog();
		var analysisData = new Dictionary<string, string>();
		analysisData.Add("state", "close");
		AnalysisManager.Instance.TriggerCustomEvent("reborn",analysisData);
		Destroy(gameObject);
	}

	private void OnEnable()
	{
		BUAdManager.Instance.OnRewardVerify += _getVideoReward;
		BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
		Time.timeScale = 0;
	}

	private void OnDisable()
	{
		BUAdManager.Instance.OnRewardVerify -= _getVideoReward;
		BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
		Time.timeScale = 1;
	}

	public void _onVideoClose(string code, RewardVideoAd rewardAD)
	{
		code.Equals(_videoCode);
	}
}
