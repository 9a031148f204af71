using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// What FractureBuilder.Fracture breaks and how. Unset numbers are made sane there: at least
    /// 2 pieces, 1 iteration, and a scale of 1 on any axis that is 0 or less.
    /// </summary>
    public struct FractureDetails
    {
        public Mesh Mesh;
        // Each iteration cuts every piece into NumPieces, so NumPieces^NumIterations in all.
        public int NumPieces;
        public int NumIterations;
        // Baked into the pieces' positions, so they need no scale on their transform.
        public Vector3 MeshScale;
        // In mesh space. The cuts pass through points within FractureRadius of it (mesh units);
        // a radius of 0 or less spreads them over the whole mesh.
        public Vector3 FractureCenter;
        public float FractureRadius;
        // Cap UVs are the position on the cut plane in mesh units times UVScale.
        public float UVScale;
        // Runs the fracture on a pool thread; poll AsyncFractureOperation.IsComplete.
        public bool Asynchronous;
    }
}
