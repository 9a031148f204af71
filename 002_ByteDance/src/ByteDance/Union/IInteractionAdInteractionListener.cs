/*
 * Callback contract for interaction ad clicks, shows and dismissals, none of which carry
 * arguments.
 */
namespace ByteDance.Union
{
    public interface IInteractionAdInteractionListener
    {
        void OnAdClicked();

        void OnAdShow();

        void OnAdDismiss();
    }
}
