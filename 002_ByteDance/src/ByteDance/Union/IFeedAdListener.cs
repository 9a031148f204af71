/*
 * Feed ad load callbacks: an error code and message, or a read-only list of FeedAd objects.
 */
using System.Collections.Generic;

namespace ByteDance.Union
{
    public interface IFeedAdListener
    {
        void OnError(int code, string message);

        void OnFeedAdLoad(IReadOnlyList<FeedAd> ads);
    }
}
