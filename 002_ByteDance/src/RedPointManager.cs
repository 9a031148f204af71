using System;

/// <summary>
/// What the board's red dots show. The gift bag's dot (the daily diamonds) is lit while claims are
/// left for today and the wait after the last claim, the "diamond" reminder's time of push_ctrl,
/// has passed. The shop's dot is lit by the free gun coming (EarningsManager) and put out when it
/// is taken; the speed-up's is lit while no speed-up has been looked at since the last one ended.
/// </summary>
public class RedPointManager
{
    private static RedPointManager _instance;

    public static RedPointManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RedPointManager();
            }
            return _instance;
        }
    }

    private DateTime _giftBagTime = DateTime.MinValue;

    public bool giftBagRedPoint
    {
        get
        {
            return DiamondAwardManager.Instance.count < DiamondAwardManager.Instance.awardArray.Length &&
                   DateTime.Now >= _giftBagTime;
        }
    }

    public bool shopRedPoint { get; set; }

    public bool speedUpRedPoint { get; set; } = true;

    /// <summary>
    /// A gift bag was just claimed: the dot waits for the reminder's time again.
    /// </summary>
    public void ResetGiftBagTime()
    {
        _giftBagTime = DateTime.Now.AddMilliseconds(GameConst.Instance.PushCtrl["diamond"].time);
    }
}
