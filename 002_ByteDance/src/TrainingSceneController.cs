/*
 * Runs a timed training round that keeps at most one target alive, spawning a new one whenever the
 * current one is gone. Each spawn picks a target group by weight (normal, diamond or empty), then
 * a random variant within that group. Diamond picks are counted, and the diamond weight is zeroed
 * after three. StartGame resets counters, UI and any leftover target, reports analytics and
 * rebuilds the weight table, so it must run before Update can spawn. When a round ends, a counter
 * of finished rounds may trigger a full-screen video ad, capped by a stored count.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingSceneController : GameSceneController {
	public string[] NormalTargetList = new string[] { "NormalTargetFar", "NormalTargetClose" };
	public string[] EmptyTargetList = new string[] { "EmptyTargetClose", "EmptyTargetFar" };
	public string[] DiamondTargetList = new string[] { "DiamondTargetFar", "DiamondTargetClose" };

	public int NormalTargetWeight = 8000;
	public int DiamonTargetWeight = 1000;
	public int EmptyTargetWeight = 1000;

	private string _fullVideoCode = "YOUR_FULL_VIDEO_CODE";

	/// <summary>
	/// Incremented for each spawned target and never reset here, so IDs keep rising across rounds.
	/// </summary>
	private int _baseID;
	private WeightSelect.WeightSelectItem<string[]>[] _weightSelectList;
	private int _diamondTargetCount;

	protected override void Awake() {
		Timeout = (int)GameConst.Instance.GetGameTime["train_time"];
		base.Awake();
	}

	public override void StartGame() {
		base.StartGame();
		TutorialStepManager.Instance.playTranCount++;
		_diamondTargetCount = 0;
		InfoManager.Instance.ResetTrainningModelInfo();
		UIController.ResetText();
		if (CurrentTarget != null) {
			Destroy(CurrentTarget);
			CurrentTarget = null;
		}

		// 打点，取训练次数
		Dictionary<string, string> gameTimesParam = new Dictionary<string, string> { { "gametype", "training_begin" } };
		AnalysisManager.Instance.TriggerCustomEvent("game_times", gameTimesParam);

		// 打点，取训练关卡等级
		Dictionary<string, string> levelParam = new Dictionary<string, string> { { "state", InfoManager.Instance.currentSelectGunLevel.ToString() } };
		AnalysisManager.Instance.TriggerCustomEvent("training_level", levelParam);

		// Rebuilt each round, which restores a diamond weight zeroed in an earlier round. Update
		// reaches the diamond entry by index 1, so this order must hold.
		_weightSelectList = new WeightSelect.WeightSelectItem<string[]>[] {
			new WeightSelect.WeightSelectItem<string[]>(NormalTargetWeight, NormalTargetList),
			new WeightSelect.WeightSelectItem<string[]>(DiamonTargetWeight, DiamondTargetList),
			new WeightSelect.WeightSelectItem<string[]>(EmptyTargetWeight, EmptyTargetList)
		};
	}

	protected override void Update() {
		base.Update();
		if (CurrentTarget == null) {

			string[] targetList = WeightSelect.Select(_weightSelectList);

			// Example with default weights: the third diamond pick makes the count 3 and sets its
			// weight to 0. Later picks are then normal or empty at 8000 to 1000, and this block is
			// skipped.
			if (_diamondTargetCount < 3 && _weightSelectList[1].weight != 0) {
				if (targetList[0].StartsWith("Diamond")) {
					_diamondTargetCount++;
				}
				if (_diamondTargetCount >= 3) {
					_weightSelectList[1].weight = 0;
				}
			}

			// Random.Range with int arguments excludes the maximum, so a two-element list gives
			// index 0 or 1; the floor changes nothing.
			int targetIndex = Mathf.FloorToInt(Random.Range(0, targetList.Length));

			CurrentTarget = Instantiate(Resources.Load<GameObject>(string.Format("Target/{0}", targetList[targetIndex])));
			var controller = CurrentTarget.GetComponent<TargetController>();
			controller.Init(this);
			controller.TargetID = _baseID++;
			CurrentTarget.transform.SetParent(TargetArea.transform);
			if (controller.RandomGeneratePos) {
				CurrentTarget.transform.localPosition = new Vector3(
					Random.Range(controller.GeneratePosXMin, controller.GeneratePosXMax),
					Random.Range(controller.GeneratePosYMin, controller.GeneratePosYMax),
					Random.Range(controller.GeneratePosZMin, controller.GeneratePosZMax)
				);
			}
			// Once the show animation ends, a hide is scheduled after CloseDely. The check skips
			// targets already destroyed or hidden in the meantime.
			controller.Show(() => {
				Loom.QueueOnMainThreadWithDely(() => {
					if (controller && controller.Showed) {
						controller.Hide(() => {
							Destroy(CurrentTarget);
						});
					}
				}, controller.CloseDely);
				return;
			});
			// Clearing CurrentTarget here is what lets the next Update spawn a new target.
			controller.OnTargetDestory += () => {
				CurrentTarget = null;
			};
		}
	}

	protected override void OnGameEnd(bool succes) {
		base.OnGameEnd(succes);

		#region 全屏视频广告
		// 连续未通关x次广告
		TutorialStepManager.Instance.PassTrainAutoCount += 1;
		// The comparison is strictly greater, so with interval 2 the third finished round
		// qualifies. The counter reset and stored increment happen even when a non-zero
		// AuditStatus suppresses the ad.
		if (TutorialStepManager.Instance.PassTrainAutoCount > (int)GameConst.Instance.AutoTrainFullAd["interval"]
			&& StorageManager.Instance.storage.TrainFullAdAutoCount < (int)GameConst.Instance.AutoTrainFullAd["max"]) {
			TutorialStepManager.Instance.PassTrainAutoCount = 0;
			StorageManager.Instance.storage.TrainFullAdAutoCount += 1;
			if (ConfigManager.Instance.AuditStatus == 0)
				_showFullAd();
		}
		#endregion
	}

	#region 全屏视频广告
	private void _showFullAd() {
		GameConst.Instance.sdkManager.showFullScreenVideoAd("", delegate() {
		});
	}
	#endregion

	public override void ReplayReporte() {
		base.ReplayReporte();

		// 打点，取训练次数
		Dictionary<string, string> gameTimesParam = new Dictionary<string, string> { { "gametype", "training_again" } };
		AnalysisManager.Instance.TriggerCustomEvent("game_times", gameTimesParam);
	}
}
