/*
 * Sets up one carousel card for a theme. A locked theme shows a lock icon, a hidden name and a
 * darkened image, an unlocked one shows its configured display name, and End shows only the lock
 * frame. The sprite is then chosen from the theme, and End's image is left as the prefab set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeLevelItemController : MonoBehaviour
{
    private GameType.Theme _theme;
    public GameType.Theme Theme
    {
        get { return _theme; }
        set { _theme = value; }
    }


    public Image ThemeImage;
    public Text ThemeName;
    public GameObject LockFrame;
    public GameObject LockIcon;

    public Sprite FuritSprite;
    public Sprite DrinkSprite;

    public void Init(GameType.Theme theme)
    {
        _theme = theme;

        // End is never looked up in stored level data; it gets the lock frame instead.
        if (theme != GameType.Theme.End)
        {
            if (StorageManager.Instance.storage.themeLevelData[theme].IsLock)
            {
                LockIcon.SetActive(true);
                ThemeName.text = "???";
                ThemeImage.color = new Color(0.15f, 0.15f, 0.15f, 1f); ;
            }
            else
            {
                ThemeName.text = ThemeManager.Instance.themeData[theme].ShowName;
            }
        }
        else
        {
            LockFrame.SetActive(true);
        }
        _updateBg();
    }

    private void _updateBg()
    {
        // Only fruit and drink assign a sprite and activate the image; any other value leaves the
        // image untouched.
        switch (_theme)
        {
            case GameType.Theme.FruitTheme:
                ThemeImage.sprite = FuritSprite;
                ThemeImage.gameObject.SetActive(true);
                break;
            case GameType.Theme.DrinkTheme:
                ThemeImage.sprite = DrinkSprite;
                ThemeImage.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
}
