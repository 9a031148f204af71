using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends the player to the main scene with the fruit theme picked and the theme dialog set to open.
/// </summary>
public class ThemeTipsDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GoToButton;

    // Start is called before the first frame update
    void Start()
    {
        CloseButton.onClick.AddListener(_onClickCloseButton);
        GoToButton.onClick.AddListener(_onClickGoToButton);
    }
    
    private void _onClickCloseButton()
    {
        Destroy(gameObject);
    }

    private void _onClickGoToButton()
    {
        ThemeManager.Instance.MyTheme = GameType.Theme.FruitTheme;
        ThemeManager.Instance.ShowThemeDialog = true;
        SceneManager.LoadSceneAsync("MainScene");
    }
}
