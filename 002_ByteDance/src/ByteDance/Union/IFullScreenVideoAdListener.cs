/*
 * Full-screen video load callbacks: error, the loaded ad, and a separate notice once it is cached.
 */
namespace ByteDance.Union
{
    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);

        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);

        void OnFullScreenVideoCached();
    }
}
