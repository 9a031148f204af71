// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class RedPointManager
{
    private static RedPointManager _instance;
    public static RedPointManager Instance => _instance ?? (_instance = new RedPointManager());
    public bool giftBagRedPoint => false;
    public bool shopRedPoint { get; set; }
    public bool speedUpRedPoint { get; set; }
    public void ResetGiftBagTime() { }
}
