/*
 * Shows a tips dialog for the current theme. When ThemeManager has data for MyTheme, the dialog
 * prints the theme's unlock level as the recommended level and instantiates a shop gun preview for
 * that level. Close destroys only this dialog, while go-to destroys its parent and opens the theme
 * tutorial through the 2D controller. The background follows the same per-theme rules as the level
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeLevelTipsDialogController : MonoBehaviour
{
    public Button CloseButton;
    public Button GoToButton;
    public Text LevelTipsText;
    public GameObject GunContainer;

    public Image Bg;
    public Sprite FuritSprite;
    public Sprite DrinkSprite;
    public Sprite DefultSprite;
    // Start is called before the first frame update
    void Start()
    {
        // End has no theme data, so it shows no recommended level or gun.
        if (ThemeManager.Instance.themeData.ContainsKey(ThemeManager.Instance.MyTheme))
        {
            int level = ThemeManager.Instance.themeData[ThemeManager.Instance.MyTheme].UnlockLevel;
            LevelTipsText.text = "推荐挑战等级LV." + level;

            string prefabName = SkinManager.Instance.GetEquipSkinPrefabName(level);
            GameObject go = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabName);
            // If no prefab is found for the skin name, the fixed Mauser prefab is loaded instead;
            // Unity's implicit null check on the GameObject decides which is used.
            go = go ? go : ResourceManager.Instance.LoadResource("ShopGunItem/Mauser");
            Instantiate(go, GunContainer.transform);
        }

        CloseButton.onClick.AddListener(() =>
        {
            Destroy(this.gameObject);
        });
        GoToButton.onClick.AddListener(_onClickGoToButton);

        _updateBg();
    }

    private void _onClickGoToButton()
    {
        // Destroying the parent takes this dialog with it, so the dialog must sit under the screen
        // that should close.
        Destroy(transform.parent.gameObject);
        Game2dController.Instance.OpenThemeTutorial();
    }

    private void _updateBg()
    {
        switch (ThemeManager.Instance.MyTheme)
        {
            case GameType.Theme.FruitTheme:
                Bg.sprite = FuritSprite;
                Bg.color = new Color(1, 1, 1, 1f);
                break;
            case GameType.Theme.DrinkTheme:
                Bg.sprite = DrinkSprite;
                Bg.color = new Color(1, 1, 1, 1f);
                break;
            // End uses the default sprite tinted dark grey.
            case GameType.Theme.End:
                Bg.sprite = DefultSprite;
                Bg.color = new Color(0.2f, 0.2f, 0.2f, 255);
                break;
            default:
                break;
        }
    }
}
