using ElreRel;

/// <summary>
/// The rating prompt's store link: Init points url at the game's TapTap page and OpenTapTap opens
/// it, so the player can rate the game there.
/// </summary>
public class SkipManager
{
    private static SkipManager _instance;
    public static SkipManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkipManager();
            }
            return _instance;
        }
    }

    private const string TapTapAppId = "YOUR_TAPTAP_APP_ID";

    public string url = "";

    public void Init()
    {
        url = "https://www.taptap.com/app/" + TapTapAppId;
    }

    public void OpenTapTap()
    {
        UpdateUtils.OpenURL(url);
    }
}
