/*
 * Shows a prompt that points the player to the new-player reward panel and logs a "screen" event
 * when it opens. Close only destroys the prompt. The go button destroys the prompt, opens the
 * reward panel under the main 2D controller and logs "screen_click".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NovicesRewardTipDialogController : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button CloseButton;
    /// <summary>
    /// 领取按钮
    /// </summary>
    public Button GoToGetButton;

    public GameObject NovicesRewardDialog;


    // Start is called before the first frame update
    void Start()
    {
        var eventPara = new Dictionary<string, string>()
        {
            {"state","screen"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("gunkinger", eventPara);

        CloseButton.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });

        GoToGetButton.onClick.AddListener(() =>
        {
            // The prompt is destroyed before the panel is created, so the two are never left open
            // together.
            Destroy(gameObject);
            Instantiate(NovicesRewardDialog, Game2dController.Instance.transform);
            var eventPara = new Dictionary<string, string>()
            {
                {"state","screen_click"}
            };
            AnalysisManager.Instance.TriggerCustomEvent("gunkinger", eventPara);
        });
    }
}
