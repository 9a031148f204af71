/*
 * Shows the wheel prize table: Start fills each description and rate, with a percent sign, from
 * DialManager.dialData by shared index, and the close button destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 转盘奖励
/// </summary>
public class DialTipsDialog : MonoBehaviour {
    public Button CloseButton;
    public List<Text> DescTextList;
    public List<Text> RateTextList;

    void Start() {
        CloseButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });

        // RateTextList must be at least as long as DescTextList.
        for (int i = 0; i < DescTextList.Count; i++) {
            DescTextList[i].text = DialManager.Instance.dialData[i].Desc;
            RateTextList[i].text = DialManager.Instance.dialData[i].Rate + "%";
        }
    }

}
