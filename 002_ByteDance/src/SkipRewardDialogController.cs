/*
 * Shows the configured reward amount and, on accept, closes and pays it as diamonds with a reward
 * tip. Closing instead pays nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipRewardDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GetButton;
    public Text DescText;
    // Start is called before the first frame update
    void Start()
    {
        DescText.text = "+" + (int)GameConst.Instance.SkipCtrl["reward"];
        CloseButton.onClick.AddListener(() => {
            Destroy(this.gameObject);
        });

        GetButton.onClick.AddListener(()=> {
            Destroy(this.gameObject);
            // The payout is skipped when no Game2dController instance exists, though the dialog is
            // still destroyed.
            if (Game2dController.Instance) {
                Game2dController.Instance.AddDiamond((int)GameConst.Instance.SkipCtrl["reward"]);
                GloablCanvasManager.Instance.RewardTips((int)GameConst.Instance.SkipCtrl["reward"], EarnDialogController.EarnType.DIAMOND);
            }
        });
    }
}
