using System.Collections.Generic;

namespace SolsaNor
{
    /// <summary>
    /// A fracture started by FractureBuilder.Fracture. IsComplete may turn true on a pool thread;
    /// the pieces are read on the main thread after that.
    /// </summary>
    public class AsyncFractureOperation
    {
        private readonly object _lock = new object();
        private FractureTask _task;
        private volatile bool _isComplete;

        public FractureDetails Details;

        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
        }

        /// <summary>
        /// The pieces, in scaled units: divide positions by ScaleFactor for mesh units.
        /// </summary>
        internal List<FracturePiece> Pieces { get; private set; }

        internal double ScaleFactor { get; private set; }

        internal void OnTaskComplete(FractureTask task)
        {
            lock (_lock)
            {
                task.OnTaskCompleted -= OnTaskComplete;
                Pieces = task.Pieces;
                ScaleFactor = task.ScaleFactor;
                _isComplete = true;
                ReleaseTaskWhenDone();
            }
        }

        /// <summary>
        /// Takes over the task. It goes back to the pool once it has completed and been handed
        /// over, in whichever order these happen (a synchronous task completes first).
        /// </summary>
        internal void SetTask(FractureTask task)
        {
            lock (_lock)
            {
                _task = task;
                ReleaseTaskWhenDone();
            }
        }

        private void ReleaseTaskWhenDone()
        {
            if (_isComplete && _task != null)
            {
                FractureTaskPool.Instance.Release(_task);
                _task = null;
            }
        }
    }
}
