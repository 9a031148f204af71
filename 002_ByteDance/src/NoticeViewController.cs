/*
 * Shows update notices. Start wires the update and close buttons and hides close when MustUpdate
 * is above 0. It then builds one NoticeItem per UpdateParam entry under Content.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NoticeViewController : MonoBehaviour
{
    public Button CloseBtn;
    public GameObject Content;
    public GameObject NoticeItem;
    public Button UpdateBtn;

    void Start() {
        CloseBtn.onClick.AddListener(_closeDialog);
        UpdateBtn.onClick.AddListener(_updateApp);
        // A MustUpdate above 0 leaves the update button as the only way forward.
        if(UpdateManager.Instance.MustUpdate > 0) {
            CloseBtn.gameObject.SetActive(false);
        } else {
            CloseBtn.gameObject.SetActive(true);
        }
        InitItem();
    }
    
    private void _updateApp() {
       UpdateManager.Instance.UpdateApp();
    }

    public void InitItem() {
        int count = UpdateManager.Instance.UpdateParam.Count;
        for (int i = 0; i < count; i++) {
            var noticeObj = Instantiate(NoticeItem, Content.transform);
            var noticeCon = noticeObj.GetComponent<NoticeItem>();
            // Each UpdateParam entry must be a JObject, or the cast throws.
            JObject noticeData = (JObject)UpdateManager.Instance.UpdateParam[i];
            noticeCon.Init(noticeData);
        }

        // Forces a layout rebuild of Content 0.1 seconds after the items are created.
        Loom.QueueOnMainThreadWithDely(() => {
            LayoutRebuilder.ForceRebuildLayoutImmediate(Content.GetComponent<RectTransform>());
        }, 0.1f);
    }

    private void _closeDialog() {
        Destroy(gameObject);
    }
}
