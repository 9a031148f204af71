/*
 * Callback contract for splash ad clicks and shows, which carry a type, plus skip and time-over.
 */
namespace ByteDance.Union
{
    public interface ISplashAdInteractionListener
    {
        void OnAdClicked(int type);

        void OnAdShow(int type);

        void OnAdSkip();

        void OnAdTimeOver();
    }
}
