/*
 * Shows a rating invite. On accept, it advances the stored skip step, opens the store page through
 * SkipManager and closes itself. After the configured delay it advances the step again and opens
 * the reward dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipDialogController : MonoBehaviour
{
    public Button GetButton;
    public Button CloseButton;

    public Text DescText;
    // Start is called before the first frame update
    void Start()
    {
        DescText.text = "taptap邀请你参与评分";
        SkipManager.Instance.Init();
        GetButton.onClick.AddListener(() => {
            // The step only moves forward: 0 becomes 1 here and 1 becomes 2 in the delayed call,
            // so a value already past these steps is left as is.
            if (StorageManager.Instance.storage.OpenSkipStep == 0) {
                StorageManager.Instance.storage.OpenSkipStep = 1;
            }
            SkipManager.Instance.OpenTapTap();
            Loom.QueueOnMainThreadWithDely(() => {
                if (StorageManager.Instance.storage.OpenSkipStep == 1) {
                    StorageManager.Instance.storage.OpenSkipStep = 2;
                }

                if (Game2dController.Instance) {
                    Game2dController.Instance.OpenSkipRewardDialog();
                }

            }, (int)GameConst.Instance.SkipCtrl["time"]);
            // Destroying right away is fine because the delayed call touches only global managers,
            // not this dialog.
            Destroy(this.gameObject);
        });

        CloseButton.onClick.AddListener(() => {
            Destroy(this.gameObject);
        });
    }
}
