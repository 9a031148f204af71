// SKELETON (issue 6): members from the callers; behaviour still to be written.
public class SkipManager
{
    private static SkipManager _instance;
    public static SkipManager Instance => _instance ?? (_instance = new SkipManager());
    public string url = "";
    public void Init() { }
    public void OpenTapTap() { }
}
