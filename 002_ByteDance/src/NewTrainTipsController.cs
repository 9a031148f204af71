/*
 * Offers a training round: it shows the target score and a diamond reward, closes itself, or loads
 * NewTrainningScene asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// 完成训练游戏提示
public class NewTrainTipsController : MonoBehaviour
{
    public Button CloseButton;
    public Text DiamondText;
    public Text TipsText;
    public Button ChangeButton;

    void Start()
    {
        TipsText.text = "命中靶心：分数达到" + GameConst.Instance.TarinScoreCount;
        // Shows half of diamondReward at index level−1, so the stored level must be at least 1.
        DiamondText.text = "+" + (ConfigManager.Instance.shopInfo.diamondReward[StorageManager.Instance.storage.level - 1] / 2);
        CloseButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });

        ChangeButton.onClick.AddListener(() => {
            // GloablCanvasManager.LoadCompleted runs when the async load finishes; the background
            // music stops immediately.
            SceneManager.LoadSceneAsync("NewTrainningScene").completed += GloablCanvasManager.Instance.LoadCompleted;
            AudioManager.Instance.StopBgm();
        });
    }

}
