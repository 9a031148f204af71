using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// Breaks one piece into NumPieces^NumIterations pieces: each iteration cuts every piece into
    /// numPieces parts. Touches no scene object, so it may run on a pool thread.
    /// </summary>
    internal class FractureTask
    {
        // Cuts tried per part before giving up on reaching numPieces for it.
        private const int MaxAttemptsPerCut = 8;

        private FracturePiece _piece;
        private int _numPieces;
        private int _numIterations;
        private double _scaleFactor;
        private float _uvScale;
        private Bounds _bounds;
        private Double3 _center;
        private float _radius;
        private System.Random _random;

        /// <summary>
        /// Raised once the task has finished, on the thread that ran it.
        /// </summary>
        public event Action<FractureTask> OnTaskCompleted;

        /// <summary>
        /// The pieces made, in the fracture's scaled units. Set when the task completes.
        /// </summary>
        public List<FracturePiece> Pieces { get; private set; }

        public double ScaleFactor
        {
            get
            {
                return _scaleFactor;
            }
        }

        /// <summary>
        /// The piece, bounds and centre are in scaled units (scaleFactor times the mesh scale),
        /// except that bounds is only mesh-scaled and radius is in mesh units. A radius of 0 or
        /// less spreads the cuts over the whole bounds.
        /// </summary>
        public void SetDetails(FracturePiece piece, int numPieces, int numIterations, double scaleFactor, float uvScale,
            Bounds bounds, Vector3 center, float radius)
        {
            _piece = piece;
            _numPieces = numPieces;
            _numIterations = numIterations;
            _scaleFactor = scaleFactor;
            _uvScale = uvScale;
            _bounds = bounds;
            _center = center;
            _radius = radius;
            Pieces = null;
        }

        /// <summary>
        /// Drops the pieces and the listeners, so a pooled task keeps nothing of its last run.
        /// </summary>
        public void Clear()
        {
            _piece = null;
            Pieces = null;
            OnTaskCompleted = null;
        }

        public void Run()
        {
            List<FracturePiece> pieces = new List<FracturePiece>();
            try
            {
                _random = new System.Random();
                pieces.Add(_piece);
                for (int iteration = 0; iteration < _numIterations; iteration++)
                {
                    List<FracturePiece> next = new List<FracturePiece>();
                    for (int i = 0; i < pieces.Count; i++)
                    {
                        CutIntoParts(pieces[i], next);
                    }
                    pieces = next;
                }
                for (int i = 0; i < pieces.Count; i++)
                {
                    SetCapUVs(pieces[i]);
                }
            }
            finally
            {
                // Completes even when a cut throws, so nobody waits forever; the pieces made so
                // far are kept.
                Pieces = pieces;
                Action<FractureTask> completed = OnTaskCompleted;
                if (completed != null)
                {
                    completed(this);
                }
            }
        }

        private void CutIntoParts(FracturePiece piece, List<FracturePiece> result)
        {
            List<FracturePiece> parts = new List<FracturePiece>();
            parts.Add(piece);
            int attempts = 0;
            while (parts.Count < _numPieces && attempts < _numPieces * MaxAttemptsPerCut)
            {
                attempts++;

                // The largest part is cut next, so the parts come out of similar size.
                int largest = 0;
                double largestSize = -1.0;
                for (int i = 0; i < parts.Count; i++)
                {
                    parts[i].CalculateBounds();
                    double size = (parts[i].MaxBounds - parts[i].MinBounds).sqrMagnitude;
                    if (size > largestSize)
                    {
                        largestSize = size;
                        largest = i;
                    }
                }
                FracturePiece part = parts[largest];
                Plane plane = new Plane(RandomDirection(), (Vector3)CutPoint(part));

                FracturePiece upper = part.Clone();
                part.Slice(ref plane, true);
                upper.Slice(ref plane, false);

                // A plane that misses the part leaves one half empty; that half is dropped and
                // the other (the whole part) is cut again.
                parts.RemoveAt(largest);
                if (!IsEmpty(part))
                {
                    parts.Add(part);
                }
                if (!IsEmpty(upper))
                {
                    parts.Add(upper);
                }
            }
            result.AddRange(parts);
        }

        /// <summary>
        /// A random point within the radius of the fracture centre, when that falls in the middle
        /// of the part's bounds; otherwise a point near the part's own middle, so the plane cuts it.
        /// </summary>
        private Double3 CutPoint(FracturePiece part)
        {
            Double3 min = part.MinBounds;
            Double3 max = part.MaxBounds;
            Double3 middle = (min + max) * 0.5;
            Double3 quarter = (max - min) * 0.25;

            double radius = _radius * _scaleFactor;
            if (radius <= 0)
            {
                radius = _bounds.extents.magnitude * _scaleFactor;
            }
            Double3 point = _center + RandomInSphere() * radius;
            if (Math.Abs(point.x - middle.x) <= quarter.x && Math.Abs(point.y - middle.y) <= quarter.y && Math.Abs(point.z - middle.z) <= quarter.z)
            {
                return point;
            }
            Double3 offset = RandomInSphere();
            return middle + new Double3(offset.x * quarter.x, offset.y * quarter.y, offset.z * quarter.z);
        }

        private Double3 RandomInSphere()
        {
            Double3 v;
            do
            {
                v = new Double3(_random.NextDouble() * 2 - 1, _random.NextDouble() * 2 - 1, _random.NextDouble() * 2 - 1);
            }
            while (Double3.Dot(v, v) > 1.0);
            return v;
        }

        private Vector3 RandomDirection()
        {
            Double3 v;
            do
            {
                v = RandomInSphere();
            }
            while (Double3.Dot(v, v) < 1e-4);
            return (Vector3)v.normalized;
        }

        private static bool IsEmpty(FracturePiece piece)
        {
            for (int i = 0; i < piece.Triangles.Length; i++)
            {
                if (piece.Triangles[i].Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The caps (the last sub-mesh) are made with zero UVs. They get planar UVs here: the
        /// position on the cap's plane in mesh units, times uvScale.
        /// </summary>
        private void SetCapUVs(FracturePiece piece)
        {
            if (piece.UV == null)
            {
                return;
            }
            DynamicArray<int> caps = piece.Triangles[piece.Triangles.Length - 1];
            for (int t = 0; t + 2 < caps.Count; t += 3)
            {
                Double3 p0 = piece.Positions[caps[t]];
                Double3 normal = Double3.Cross(piece.Positions[caps[t + 1]] - p0, piece.Positions[caps[t + 2]] - p0);
                if (Double3.Dot(normal, normal) == 0.0)
                {
                    continue;
                }
                DoubleMatrix toPlane = new DoubleMatrix(new Double3(0, 0, 0), normal).inverse;
                for (int k = 0; k < 3; k++)
                {
                    Double3 planePos = toPlane.MultiplyPoint(piece.Positions[caps[t + k]]) * (_uvScale / _scaleFactor);
                    piece.UV[caps[t + k]] = new Vector2((float)planePos.x, (float)planePos.y);
                }
            }
        }
    }
}
