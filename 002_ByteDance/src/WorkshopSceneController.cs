/*
 * Runs the workshop level mode on top of the level-base scene controller. StartGame copies the
 * stored gate level into the shared level info, reports analytics and stage entry, and calls the
 * base start last. Level data and level objects come from ConfigManager, keyed by that level or a
 * given key. OnGameEnd handles the end once per round: it stops looping audio and may show a
 * full-screen video ad after a run of cleared levels. It then opens the settlement dialog one
 * second later.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

using GARRIVAN;

public class WorkshopSceneController : LevelBaseSceneController {
	private string _fullVideoCode = "YOUR_FULL_VIDEO_CODE";

	public override void StartGame() {
		TutorialStepManager.Instance.playWorkShopCount++;
		InfoManager.Instance.WorkshopLevel = StorageManager.Instance.storage.gateLevel;

		// 打点，取拆解模式闯关次数
		Dictionary<string, string> gameTimesParam = new Dictionary<string, string> { { "gametype", "checkpoint_begin" } };
		AnalysisManager.Instance.TriggerCustomEvent("game_times", gameTimesParam);

		// 打点，取关卡编号
		Dictionary<string, string> levelParam = new Dictionary<string, string> { { "state", InfoManager.Instance.WorkshopLevel + "_" + InfoManager.Instance.currentSelectGunLevel } };
		AnalysisManager.Instance.TriggerCustomEvent("checkpoint_level", levelParam);

		// Both callbacks are empty, so the outcome of the stage report is ignored.
		UnityWrapper.reportEnterStage(InfoManager.Instance.WorkshopLevel, delegate (int code, string msg, JObject data, string strData) {
		}, delegate (int code, string msg) {
		});

		base.StartGame();
	}

	public override void ReplayReporte() {
		base.ReplayReporte();

		Dictionary<string, string> gameTimesParam = new Dictionary<string, string> { { "gametype", "checkpoint_return" } };
		AnalysisManager.Instance.TriggerCustomEvent("game_times", gameTimesParam);
	}

	public override void NextLevelReporte() {
		base.NextLevelReporte();

		Dictionary<string, string> gameTimesParam = new Dictionary<string, string> { { "gametype", "checkpoint_next" } };
		AnalysisManager.Instance.TriggerCustomEvent("game_times", gameTimesParam);
	}

	protected override GameLevel GetGameLevel() {
		return ConfigManager.Instance.GetGameLevel(InfoManager.Instance.WorkshopLevel);
	}

	protected override GameLevelObject GetGameLevelObject(int key) {
		return ConfigManager.Instance.GetGameLevelObject(key);
	}

	protected override void OnGameEnd(bool succes) {
		// This guard makes end handling run once per round; later calls return early.
		if (!GameStart) {
			return;
		}

		GameStart = false;
		AudioManager.Instance.StopLoopEffect();

		#region 全屏视频广告
		// 解决连续玩x个拆解关全屏广告
		if (succes && StorageManager.Instance.storage.gateLevel > (int)GameConst.Instance.AutoWorkShopFullAd["premise"]) {
			TutorialStepManager.Instance.PassWorkShopAutoCount += 1;
			// 玩x个拆解关
			if (TutorialStepManager.Instance.PassWorkShopAutoCount >= (int)GameConst.Instance.AutoWorkShopFullAd["interval"]
				&& StorageManager.Instance.storage.WorkShopFullAdAutoCount < (int)GameConst.Instance.AutoWorkShopFullAd["max"]) {
				TutorialStepManager.Instance.PassWorkShopAutoCount = 0;
				StorageManager.Instance.storage.WorkShopFullAdAutoCount += 1;

				if (ConfigManager.Instance.AuditStatus == 0)
					_showFullAd();
			}
		}
		#endregion

		#region 关卡结算返回游戏
		// Delayed one second; the UIController check skips the dialog if the UI no longer exists
		// by then.
		Loom.QueueOnMainThreadWithDely(delegate () {
			if (UIController) {
				UIController.OpenSettlementDialog();
			}
		}, 1f);
		#endregion
	}

	#region 全屏视频广告
	private void _showFullAd() {
		GameConst.Instance.sdkManager.showFullScreenVideoAd("", delegate() {
		});
	}
	#endregion
}
