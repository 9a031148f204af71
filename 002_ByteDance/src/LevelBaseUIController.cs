using UnityEngine;
using UnityEngine.UI;
// SKELETON (issue 8): members from the callers; behaviour still to be written.
public class LevelBaseUIController : GameUIController
{
    public Text LevelLabel;
    public Text GoalLabel;
    public GameObject WorkShopSettlementDialog;
    public GameObject DartleTutorialUI;
    public virtual void UpdateLevelText() { }
    public virtual void UpdateGoalLabel() { }
}
