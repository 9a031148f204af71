/*
 * Interaction ad load callbacks: an error code and message, or the loaded InteractionAd.
 */
namespace ByteDance.Union
{
    public interface IInteractionAdListener
    {
        void OnError(int code, string message);

        void OnInteractionAdLoad(InteractionAd ad);
    }
}
