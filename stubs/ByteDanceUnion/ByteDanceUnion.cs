// Stand-in for the ad SDK's Unity classes (ByteDance.Union) that the game's code names but does
// not hold: the ad handles its listener interfaces hand over, and the dispatcher that brings the
// SDK's callbacks to the main thread.
using System;
using System.Threading;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class RewardVideoAd { }

    public sealed class FullScreenVideoAd { }

    public sealed class InteractionAd { }

    public sealed class NativeAd { }

    public sealed class SplashAd { }

    public class FeedAd
    {
        protected readonly AndroidJavaObject ad;
        public FeedAd(AndroidJavaObject ad) { this.ad = ad; }
    }

    public static class UnityDispatcher
    {
        static SynchronizationContext _main;

        /// <summary>Runs the task on the main thread, in the next frame.</summary>
        public static void PostTask(Action task)
        {
            if (Engine.IsMainThread) _main = SynchronizationContext.Current;
            (_main ?? SynchronizationContext.Current).Post(_ => task(), null);
        }
    }
}
