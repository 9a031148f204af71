/*
 * Dialog that lists gun levels 1 to 50 so the player can pick which level is shown. Start records
 * the level shown on open. InitItem then builds one item per level, remembers the item for the
 * current shown level, and scrolls the list toward it. ClickItem writes the chosen level to
 * storage and refreshes the buttons of the old and new items. Close destroys the dialog, may queue
 * a half-screen interaction ad after a delay, and plays the change effect only if the shown level
 * differs from the one at open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeGunDialogController : MonoBehaviour
{
    public Button CloseButton;
    public GameObject Content;
    public GameObject ItemPrefab;
    public ScrollRect scrollRect;
    ChangeGunItemController _changeGunItemController;
    int _startLevel;
    // Start is called before the first frame update
    void Start()
    {
        _startLevel = StorageManager.Instance.storage.showGunData.level;
        CloseButton.onClick.AddListener(Close);
         InitItem();

    }

    public void InitItem()
    {
        for (int i = 1; i <= 50; i++)
        {
            GameObject go = Object.Instantiate(ItemPrefab, Content.transform);
            ChangeGunItemController changeGunItemController = go.GetComponent<ChangeGunItemController>();
            changeGunItemController.Init(i);
            changeGunItemController.SetButtonStatus();
            if (i == StorageManager.Instance.storage.showGunData.level)
            {
                _changeGunItemController = changeGunItemController;
            }
            // The lambda captures this iteration's changeGunItemController, so each button passes
            // its own item.
            changeGunItemController.UseButton.onClick.AddListener(() => { ClickItem(changeGunItemController); });
        }
        // The scrollbar value falls from 1 at level 1 by a fixed step per level. From level 48 on,
        // the result drops below 0 and is replaced by 0.0001; for example, level 50 gives 1 -
        // 49*0.021692 ≈ -0.063.
        float value = (StorageManager.Instance.storage.showGunData.level - 1) * 0.021691974243f;
        float barValue = 1 - value;
        if (barValue<0)
        {
            barValue = 0.0001f;
        }
        scrollRect.verticalScrollbar.value = barValue;


    }

    private void ClickItem(ChangeGunItemController changeGunItemController)
    {
        // Clicking the item that is already selected does nothing.
        if (changeGunItemController == _changeGunItemController)
        {
            return;
        }

        StorageManager.Instance.storage.showGunData.level = changeGunItemController.level;
        Game2dController.Instance.UpdateShowItem();
        // Storage is written first because SetButtonStatus reads showGunData.level to choose the
        // equipped look for both items.
        changeGunItemController.SetButtonStatus();
        _changeGunItemController.SetButtonStatus();
        _changeGunItemController = changeGunItemController;
    }


    void Close()
    {
        Destroy(gameObject);
        if (GameConst.Instance.homepage_button_delayed > 0 && GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction())
        {
            Loom.QueueOnMainThreadWithDely(() =>
            {
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button");
            }, GameConst.Instance.homepage_button_delayed);
        }

        if (_startLevel != StorageManager.Instance.storage.showGunData.level)
        {
            Game2dController.Instance.ShowChangeGunEffect();
        }

    }
}
