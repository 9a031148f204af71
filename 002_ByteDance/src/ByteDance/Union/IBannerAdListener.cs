/*
 * Banner load callbacks: an error code and message on failure, else the loaded BannerAd.
 */
namespace ByteDance.Union
{
    public interface IBannerAdListener
    {
        void OnError(int code, string message);

        void OnBannerAdLoad(BannerAd ad);
    }
}
