// Stand-in for the Android side of the game: the Unity player's current activity (the game's own
// LWPlayerActivity), its UI thread, and the analytics calls AnalysisManager makes on it. Calls that
// runOnUiThread posts run one after another on a thread of their own, as on Android, so their
// callbacks reach the scripts off the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace NativeSdk
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static readonly LWPlayerActivity currentActivity = new LWPlayerActivity();
    }

    [JavaClass("com.garvemex.gun.LWPlayerActivity")]
    public class LWPlayerActivity
    {
        static readonly BlockingCollection<AndroidJavaRunnable> _uiQueue = new BlockingCollection<AndroidJavaRunnable>();
        static int _pending;

        /// <summary>What the clipboard holds.</summary>
        public static string Clipboard { get; private set; }

        static LWPlayerActivity()
        {
            var ui = new Thread(() =>
            {
                foreach (var runnable in _uiQueue.GetConsumingEnumerable())
                {
                    try { runnable(); }
                    catch (Exception e) { Debug.LogException(e); }
                    finally { Interlocked.Decrement(ref _pending); }
                }
            }) { IsBackground = true, Name = "Android UI thread" };
            ui.Start();
            Engine.WaitForEachFrame(() => Busy);
        }

        /// <summary>True while runnables are queued or running on the UI thread.</summary>
        public static bool Busy => Volatile.Read(ref _pending) > 0;

        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            Interlocked.Increment(ref _pending);
            _uiQueue.Add(runnable);
        }

        public void CopyTextToClipboard(string text)
        {
            Clipboard = text;
            Native.Report("clipboard", text);
        }

        public static void SetTeaRegister(string chn, bool success) => Native.Report("tea_register", chn + " " + success);
        public static void SetTeaLogin(string chn, bool success) => Native.Report("tea_login", chn + " " + success);
        public static void SetUserUniqueID(string uid) => Native.Report("user_unique_id", uid);
        public static void SetUpdateLevel(int level) => Native.Report("update_level", level.ToString());
    }
}
