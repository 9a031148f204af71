/*
 * Callback contract for a dislike choice, giving its index and value, or for a cancel.
 */
namespace ByteDance.Union
{
    public interface IDislikeInteractionListener
    {
        void OnSelected(int index, string value);

        void OnCancel();
    }
}
