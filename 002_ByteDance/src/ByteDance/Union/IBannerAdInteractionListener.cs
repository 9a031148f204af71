/*
 * Callback contract for banner ad clicks and shows, each reporting an integer type.
 */
namespace ByteDance.Union
{
    public interface IBannerAdInteractionListener
    {
        void OnAdClicked(int type);

        void OnAdShow(int type);
    }
}
