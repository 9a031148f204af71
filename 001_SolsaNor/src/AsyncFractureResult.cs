using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// What FractureGeometry.Fracture hands back. Once IsComplete, PiecesRoot holds one child per
    /// piece and EntireMeshBounds is the whole mesh's box in PiecesRoot's local space.
    /// </summary>
    public class AsyncFractureResult
    {
        public bool IsComplete { get; internal set; }
        public GameObject PiecesRoot { get; internal set; }
        public Bounds EntireMeshBounds { get; internal set; }
    }
}
