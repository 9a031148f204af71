using ElreRel;
using UnityEngine;
using UnityEngine.UI;

public class WarningTipsController : MonoBehaviour
{
    public Button CheckButton;
    // Start is called before the first frame update
    void Start()
    {
        CheckButton.onClick.AddListener(() =>
        {
            // The link is opened before quitting, since the app closes right after.
            UpdateUtils.OpenURL(SkipManager.Instance.url);
            Application.Quit();
        });
    }

}
