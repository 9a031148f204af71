/*
 * Draw feed ad load callbacks: an error code and message, or a read-only list of ads.
 */
using System.Collections.Generic;

namespace ByteDance.Union
{
    public interface IDrawFeedAdListener
    {
        void OnError(int code, string message);

        void OnDrawFeedAdLoad(IReadOnlyList<DrawFeedAd> ads);
    }
}
