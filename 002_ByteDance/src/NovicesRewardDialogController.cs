/*
 * Builds the seven-day new-player reward panel. On Start it refreshes the diamond award time and
 * logs an "open" analytics event. It then spawns one reward row for each day index from 0 through
 * 6 under Content, passing itself to each row so a row can close the whole panel after a claim.
 * The close button destroys the panel and logs "close".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NovicesRewardDialogController : MonoBehaviour
{
    public GameObject NovicesRewardItem;
    public GameObject Content;
    public Button CloseButton;

    // Start is called before the first frame update
    void Start()
    {
        DiamondAwardManager.Instance.UpdateAwardTime();

        var eventPara = new Dictionary<string, string>()
        {
            {"state","open"}
        };
        AnalysisManager.Instance.TriggerCustomEvent("gunkinger", eventPara);

        // Seven rows, one per day index from 0 to 6; each row looks up its own day's data and
        // state in its Init.
        for (int i = 0; i <= 6; i++)
        {
            GameObject go = Instantiate(NovicesRewardItem, Content.transform);
            NovicesRewardItemCotroller novicesRewardItemCotroller = go.GetComponent<NovicesRewardItemCotroller>();
            novicesRewardItemCotroller.Init(i, this);
        }

        CloseButton.onClick.AddListener(() =>
        {
            Destroy(gameObject);

            var eventPara = new Dictionary<string, string>()
            {
               {"state","close"}
            };
            AnalysisManager.Instance.TriggerCustomEvent("gunkinger", eventPara);
        });
    }
}
