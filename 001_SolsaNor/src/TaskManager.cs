using System.Threading;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// Runs fracture tasks. Not the game's TaskManager (daily tasks), which lives in the global
    /// namespace.
    /// </summary>
    internal static class TaskManager
    {
        /// <summary>
        /// Runs the task at once on this thread, or on a pool thread when asynchronous. Either
        /// way the task raises OnTaskCompleted on the thread that ran it; the main thread polls
        /// AsyncFractureOperation.IsComplete before it builds anything in the scene.
        /// </summary>
        public static void StartTask(FractureTask task, bool asynchronous)
        {
            if (!asynchronous)
            {
                task.Run();
                return;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    task.Run();
                }
                catch (System.Exception e)
                {
                    // Nobody is there to catch it on a pool thread; the task has still completed.
                    Debug.LogException(e);
                }
            });
        }
    }
}
