using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Just tells the player a new theme unlocks on the next day's login; neither button changes any
/// state.
/// </summary>
public class TomorrowThemeTipsDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GoToButton;

    // Start is called before the first frame update
    void Start()
    {
        CloseButton.onClick.AddListener(_onClickButton);
        GoToButton.onClick.AddListener(_onGoToButton);
    }

    private void _onClickButton()
    {
        Destroy(gameObject);
    }

    private void _onGoToButton()
    {
        GloablCanvasManager.Instance.ShowTips("明日登录解锁新主题");
        
        Destroy(gameObject);
    }
}
