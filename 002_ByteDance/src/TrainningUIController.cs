/*
 * Shows training-round feedback on the canvas: floating notices at each impact point, running
 * gold, diamond and bullseye counters, and the settlement dialog. UpdateTargetHitNoitfy branches
 * on target type. Normal ring targets below ring 6 are shown as misses, and ring 10 or above
 * counts as a bullseye. Start creates the first-training tutorial overlay and reports progress for
 * the first and second training visits, and HideTutorialUI removes that overlay. The banner ad is
 * hidden when this controller is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TrainningUIController : GameUIController {
	/// <summary>
	/// Passed to each notice so it can place itself on screen from a world hit point.
	/// </summary>
	private Canvas _canvas;

	public Text MaxRingHitLabel;
	public Text GoldEarnLabel;
	public Text DiamonEarnLabel;

	public Transform HitNoitfyArea;
	public GameObject HitNotifyPrefab;

	public GameObject TargetSettlementDialog;

	public Transform DiamonGetNotifyPos;

	public GameObject FirstTrainningTutorialUI;
	private GameObject _firstTrainningTutorialUI;

	protected override void Start() {
		base.Start();
		_canvas = GetComponent<Canvas>();
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel) {
			_firstTrainningTutorialUI = Instantiate(FirstTrainningTutorialUI, transform);
			GameConst.Instance.sdkManager.reportUserGuide(101);
		}
		// SecondTimeTrain is stored, so report 107 is sent only once per save.
		if (!StorageManager.Instance.storage.SecondTimeTrain && TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.waitAirDrop) {
			StorageManager.Instance.storage.SecondTimeTrain = true;
			GameConst.Instance.sdkManager.reportUserGuide(107);
		}
	}

	public override void SetupGunUI() {
		base.SetupGunUI();
	}

	public override void UpdateNoHitNotify(RaycastHit hit) {
		Vector3 hitPosition = hit.point;

		GameObject notifyObj = Instantiate(HitNotifyPrefab);
		// Passing false keeps the prefab's local layout under the notify area instead of
		// preserving its world position.
		notifyObj.transform.SetParent(HitNoitfyArea, false);
		var notifyController = notifyObj.GetComponent<TraingHitNotifyController>();
		notifyController.ShowHitNotify("脱靶", HitIconType.kHitIconNone, _canvas, hitPosition, SceneController.PlayerCharator.Eye, true);
	}

	public override void UpdateTargetHitNoitfy(TargetObjectType type, int ring, RaycastHit hit) {
		Vector3 hitPosition = hit.point;

		if (type == TargetObjectType.RingTargetNormal) {
			// Example: ring 5 shows the miss text; ring 7 shows "7环" with a gold icon; ring 10
			// raises the bullseye count and shows the bullseye text.
			if (ring < 6) {
				UpdateNoHitNotify(hit);
				return;
			} else if (ring >= 10) {
				InfoManager.Instance.TrainningHitRingCount++;
				MaxRingHitLabel.text = InfoManager.Instance.TrainningHitRingCount.ToString();
			}
			GameObject notifyObj = Instantiate(HitNotifyPrefab);
			notifyObj.transform.SetParent(HitNoitfyArea, false);
			var notifyController = notifyObj.GetComponent<TraingHitNotifyController>();
			if (ring >= 10) {
				notifyController.ShowHitNotify("<color=#FFFC00>正中靶心</color>", HitIconType.kHitIconNone, _canvas, hitPosition, SceneController.PlayerCharator.Eye, true);
			} else {
				notifyController.ShowHitNotify(string.Format("<color=#00FF72>{0}环</color>", ring.ToString()), HitIconType.kHitIconGold, _canvas, hitPosition, SceneController.PlayerCharator.Eye, true);
			}
			// Gold is only refreshed for normal ring targets at ring 6 or above.
			GoldEarnLabel.text = EarningsManager.Instance.NumberFormat(InfoManager.Instance.TrainningEarnning);
		} else if (type == TargetObjectType.RingTargetEmpty) {
			GameObject notifyObj = Instantiate(HitNotifyPrefab);
			notifyObj.transform.SetParent(HitNoitfyArea, false);
			var notifyController = notifyObj.GetComponent<TraingHitNotifyController>();
			notifyController.ShowHitNotify("<color=#00FFFC>命中</color>", HitIconType.kHitIconNone, _canvas, hitPosition, SceneController.PlayerCharator.Eye, true);
		} else if (type == TargetObjectType.RingTargetDiamond) {
			GameObject notifyObj = Instantiate(HitNotifyPrefab);
			notifyObj.transform.SetParent(HitNoitfyArea, false);
			var notifyController = notifyObj.GetComponent<TraingHitNotifyController>();
			// The diamond notice ignores the hit point. It shrinks to a tenth while flying to
			// DiamonGetNotifyPos over 0.8 s, then destroys itself.
			notifyController.ShowHitNotify(null, HitIconType.kHitIconDiamond, null, Vector3.zero, null, false);
			notifyController.NotifyContent.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.8f);
			notifyController.NotifyContent.transform.DOMove(DiamonGetNotifyPos.position, 0.8f).OnComplete(delegate {
				Destroy(notifyObj);
			});
			// Shown total is hits times the selected gun level, e.g. 3 hits at level 4 shows 12.
			DiamonEarnLabel.text = (InfoManager.Instance.hitDiamondTargetCount * InfoManager.Instance.currentSelectGunLevel).ToString();
		}
	}

	public override void OpenSettlementDialog() {
		Instantiate(TargetSettlementDialog, transform);
	}

	/// <summary>
	/// Called from the scene's StartGame so each round starts from zero.
	/// </summary>
	public override void ResetText() {
		GoldEarnLabel.text = "0";
		MaxRingHitLabel.text = "0";
		DiamonEarnLabel.text = "0";
	}

	public override void HideTutorialUI() {
		base.HideTutorialUI();
		if (_firstTrainningTutorialUI) {
			Destroy(_firstTrainningTutorialUI);
		}
	}

	private void OnDestroy() {
		GameConst.Instance.sdkManager.hidebanner();
	}
}
