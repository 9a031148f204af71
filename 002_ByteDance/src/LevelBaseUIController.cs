using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD of the level scenes: the level and goal labels, which each scene's UI fills, the results
/// dialog it opens, and the rapid-fire tutorial hint.
/// </summary>
public class LevelBaseUIController : GameUIController
{
    public Text LevelLabel;
    public Text GoalLabel;
    public GameObject WorkShopSettlementDialog;
    /// <summary>
    /// Shown by the first shot of the second tutorial game, hidden after three quick shots.
    /// </summary>
    public GameObject DartleTutorialUI;

    public virtual void UpdateLevelText()
    {

    }

    public virtual void UpdateGoalLabel()
    {

    }

    public override void HideTutorialUI()
    {
        base.HideTutorialUI();
        DartleTutorialUI.SetActive(false);
    }
}
