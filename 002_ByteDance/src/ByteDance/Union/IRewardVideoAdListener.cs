/*
 * Reward video load callbacks: error, the loaded ad, and a separate notice once it is cached.
 */
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnRewardVideoCached();
    }
}
