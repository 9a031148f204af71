/*
 * Callback contract for full-screen video events: show, bar click, close, completion and skip.
 */
namespace ByteDance.Union
{
    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnSkippedVideo();
    }
}
