/*
 * Fills one notice entry from JSON: "title" goes to TitleText. Each string in the "desc" array
 * spawns a ContentText copy under Content. The layout is then rebuilt at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class NoticeItem : MonoBehaviour
{
    public Text TitleText;
    public GameObject ContentText;    public GameObject Content;

    public void Init(JObject item)
    {
        TitleText.text = (string)item["title"];        JArray descArr = (JArray)item["desc"];
        for (int i = 0; i < descArr.Count; i++)
        {
            Instantiate(ContentText, Content.transform).GetComponent<ContentTextController>().init((string)descArr[i]);

        }
        // Forcing the rebuild makes the spawned lines' sizes available in this frame rather than
        // after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content.GetComponent<RectTransform>());
    }
}
