/*
 * Fills the workshop level UI with the level number and destroyed-to-goal progress, opens a
 * settlement dialog initialised with this controller, and hides the banner ad on destroy.
 */
using UnityEngine;

using DG.Tweening;

public class WorkshopGameUIController : LevelBaseUIController {
	public override void UpdateLevelText() {
		LevelLabel.text = string.Format("第 {0} 关", InfoManager.Instance.WorkshopLevel);
	}

	public override void UpdateGoalLabel() {
		GoalLabel.text = string.Format("通关目标: {0}/{1} 击碎", InfoManager.Instance.WorksopDestoryCount, InfoManager.Instance.WorkshopDestoryGoal);
	}

	public override void OpenSettlementDialog() {
		var dialog = Instantiate(WorkShopSettlementDialog, transform);
		dialog.GetComponent<WorkshopSettlemengtController>().Init(this);
	}

	private void OnDestroy() {
		GameConst.Instance.sdkManager.hidebanner();
	}
}
