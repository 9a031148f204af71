using System.Diagnostics;

namespace SolsaNor
{
    /// <summary>
    /// Adds up how long each stage of slicing a piece takes, in Stopwatch ticks.
    /// </summary>
    internal class PieceStatistics
    {
        private const int Clip = 0;
        private const int BuildEdges = 1;
        private const int Reduce = 2;
        private const int Fill = 3;
        private const int Clean = 4;
        private const int Triangulate = 5;

        private readonly long[] _totals = new long[6];
        private readonly long[] _starts = new long[6];

        public void StartMeasuringClipTime() { StartMeasuring(Clip); }
        public void StopMeasuringClipTime() { StopMeasuring(Clip); }
        public void StartMeasuringBuildEdgesTime() { StartMeasuring(BuildEdges); }
        public void StopMeasuringBuildEdgesTime() { StopMeasuring(BuildEdges); }
        public void StartMeasuringReduceTime() { StartMeasuring(Reduce); }
        public void StopMeasuringReduceTime() { StopMeasuring(Reduce); }
        public void StartMeasuringFillTime() { StartMeasuring(Fill); }
        public void StopMeasuringFillTime() { StopMeasuring(Fill); }
        public void StartMeasuringCleanTime() { StartMeasuring(Clean); }
        public void StopMeasuringCleanTime() { StopMeasuring(Clean); }
        public void StartMeasuringTriangulateTime() { StartMeasuring(Triangulate); }
        public void StopMeasuringTriangulateTime() { StopMeasuring(Triangulate); }

        private void StartMeasuring(int timer)
        {
            // A start always begins a new interval. A timer left running (its Stop skipped by an
            // exception) simply loses that unfinished interval.
            _starts[timer] = Stopwatch.GetTimestamp();
        }

        private void StopMeasuring(int timer)
        {
            _totals[timer] += Stopwatch.GetTimestamp() - _starts[timer];
        }
    }
}
