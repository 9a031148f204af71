/*
 * Draws one day's entry in the daily-diamond row, choosing its icon, label, text and colour by
 * comparing its index with DiamondAwardManager.count.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondItemController : MonoBehaviour
{
    public Image Icon;
    public Image IndexBg;
    public Sprite[] sprites;
    public GameObject Select;
    public Sprite SelectBg;
    public Sprite GetBg;

    public Text DiamondText;
    public Text IndexText;
    public GameObject GetTitle;

    public void Init(int index) {
        // Indexes 0–1 use the first sprite, index 2 the second and index 3 onward the third.
        if (index <= 1) {
            Icon.sprite = sprites[0];
        } else if (index == 2) {
            Icon.sprite = sprites[1];
        } else {
            Icon.sprite = sprites[2];
        }
        IndexText.text = (index + 1).ToString();
        // The fifth entry, index 4, shows MAX in a smaller font instead of 5.
        if (index == 4) {
            IndexText.text = "MAX";
            IndexText.fontSize = 26;
        }

        // Equal to count means this is the next claimable award, so it is highlighted yellow.
        // Below count means it was already claimed, so it turns grey with a claimed title and no
        // number. Above count means it is a later award, shown in cyan.
        if (index == DiamondAwardManager.Instance.count) {
            DiamondText.text = "可获得" + DiamondAwardManager.Instance.awardArray[index] + "钻石";
            DiamondText.color = new Color(255 / 255f, 228 / 255f, 0 / 255f);
            IndexBg.sprite = SelectBg;
            Select.SetActive(true);
        } else if (index < DiamondAwardManager.Instance.count) {
            DiamondText.text = "已获得" + DiamondAwardManager.Instance.awardArray[index] + "钻石";
            DiamondText.color = new Color(180 / 255f, 180 / 255f, 180 / 255f);
            IndexBg.sprite = GetBg;
            GetTitle.SetActive(true);
            IndexText.text = "";
        } else {
            DiamondText.text = "可获得" + DiamondAwardManager.Instance.awardArray[index] + "钻石";
            DiamondText.color = new Color(97 / 255f, 239 / 255f, 255 / 255f);
        }
    }
}
