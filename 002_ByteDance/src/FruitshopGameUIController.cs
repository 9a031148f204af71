/*
 * Fills the fruit shop level's UI: the level label shows InfoManager's workshop level, the goal
 * label shows the destroy count over the destroy goal, and the settlement dialog comes from the
 * shared workshop prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FruitshopGameUIController : LevelBaseUIController                   
{
    public override void UpdateLevelText()
    {
        LevelLabel.text = string.Format("第 {0} 关", InfoManager.Instance.WorkshopLevel);
    }

    public override void UpdateGoalLabel()
    {
       GoalLabel.text = string.Format("通关目标: {0}/{1} 击碎", InfoManager.Instance.WorksopDestoryCount, InfoManager.Instance.WorkshopDestoryGoal);
    }

    public override void OpenSettlementDialog()
    {
        ThemeSettlemengtController settlementDialog = Instantiate(WorkShopSettlementDialog, transform).GetComponent<ThemeSettlemengtController>();
        settlementDialog.Init(this);
    }
}
