using System.Collections.Generic;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// Marks a cut outline in the scene for debugging: a line through the points, in Color.
    /// </summary>
    public class DebugOutline : MonoBehaviour
    {
        public Color Color = Color.white;

        private List<Vector3> _points = new List<Vector3>();
        private bool _closed;

        /// <summary>
        /// closed joins the last point back to the first.
        /// </summary>
        public void SetPoints(List<Vector3> points, bool closed)
        {
            _points = new List<Vector3>(points);
            _closed = closed;
        }

        /// <summary>
        /// Moves the outline with its piece when the piece is recentred.
        /// </summary>
        public void Offset(Vector3 offset)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i] -= offset;
            }
        }
    }
}
