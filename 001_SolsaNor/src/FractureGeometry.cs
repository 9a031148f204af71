using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// Breaks this object's mesh into pieces with rigidbodies. The pieces go under PiecesRoot, a
    /// child of this object with no net scale (the scale is baked into the pieces), so they stay
    /// rigid as they tumble and go when this object is destroyed. The original's renderer and
    /// collider are turned off once the pieces exist.
    /// </summary>
    public class FractureGeometry : MonoBehaviour
    {
        // Each iteration cuts every piece into NumPieces, so NumPieces^NumIterations in all.
        public int NumPieces = 4;
        public int NumIterations = 2;
        // The cuts pass through points within this distance (mesh units) of the fracture point;
        // 0 spreads them over the whole mesh.
        public float FractureRadius = 0.5f;
        public float UVScale = 1f;
        public bool Asynchronous = true;
        // For the cut faces; the original's first material when unset.
        public Material CapMaterial;

        private AsyncFractureResult _result;

        /// <summary>
        /// Fractures around the middle of the mesh.
        /// </summary>
        public void Fracture()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                Fracture(filter.sharedMesh.bounds.center);
            }
        }

        /// <summary>
        /// Fractures around localPoint (this object's local space). An object breaks once: a
        /// second call returns the first result. Null when there is no mesh.
        /// </summary>
        public AsyncFractureResult Fracture(Vector3 localPoint)
        {
            if (_result != null)
            {
                return _result;
            }
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null)
            {
                return null;
            }
            Mesh mesh = filter.sharedMesh;

            Vector3 scale = transform.lossyScale;
            // As FractureBuilder does: an axis scaled by 0 or less counts as 1.
            scale = new Vector3(scale.x > 0 ? scale.x : 1, scale.y > 0 ? scale.y : 1, scale.z > 0 ? scale.z : 1);

            FractureDetails details = new FractureDetails();
            details.Mesh = mesh;
            details.NumPieces = NumPieces;
            details.NumIterations = NumIterations;
            details.MeshScale = scale;
            details.FractureCenter = localPoint;
            details.FractureRadius = FractureRadius;
            details.UVScale = UVScale;
            details.Asynchronous = Asynchronous;
            AsyncFractureOperation operation = FractureBuilder.Fracture(details);

            _result = new AsyncFractureResult();
            _result.EntireMeshBounds = new Bounds(Vector3.Scale(mesh.bounds.center, scale), Vector3.Scale(mesh.bounds.size, scale));

            if (operation.IsComplete)
            {
                BuildPieces(operation, scale);
            }
            else
            {
                StartCoroutine(WaitForPieces(operation, scale));
            }
            return _result;
        }

        private IEnumerator WaitForPieces(AsyncFractureOperation operation, Vector3 scale)
        {
            // The fracture runs on a pool thread; scene objects are only built here, on the main
            // thread.
            while (!operation.IsComplete)
            {
                yield return null;
            }
            BuildPieces(operation, scale);
        }

        private void BuildPieces(AsyncFractureOperation operation, Vector3 scale)
        {
            GameObject root = new GameObject(name + " Pieces");
            root.transform.SetParent(transform, false);
            root.transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);

            Renderer originalRenderer = GetComponent<Renderer>();
            Material[] originals = (originalRenderer != null) ? originalRenderer.sharedMaterials : new Material[0];

            List<FracturePiece> pieces = operation.Pieces;
            float scaleFactor = (float)operation.ScaleFactor;
            for (int i = 0; i < pieces.Count; i++)
            {
                FracturePiece piece = pieces[i];
                // Moves the piece's vertices around its own middle, which becomes its position.
                Vector3 center = piece.Recenter();
                Mesh mesh = CreateMesh(piece, operation.ScaleFactor);

                GameObject pieceObject = new GameObject(name + " Piece " + i);
                pieceObject.transform.SetParent(root.transform, false);
                pieceObject.transform.localPosition = center / scaleFactor;
                pieceObject.AddComponent<MeshFilter>().sharedMesh = mesh;
                pieceObject.AddComponent<MeshRenderer>().sharedMaterials = PieceMaterials(originals, piece.Triangles.Length);
                MeshCollider meshCollider = pieceObject.AddComponent<MeshCollider>();
                meshCollider.sharedMesh = mesh;
                meshCollider.convex = true;
                pieceObject.AddComponent<Rigidbody>();
            }

            if (originalRenderer != null)
            {
                originalRenderer.enabled = false;
            }
            Collider originalCollider = GetComponent<Collider>();
            if (originalCollider != null)
            {
                originalCollider.enabled = false;
            }

            _result.PiecesRoot = root;
            _result.IsComplete = true;
        }

        /// <summary>
        /// One material per sub-mesh: the original's (its last one repeated if it has fewer), and
        /// the cap material for the last sub-mesh, which holds the cut faces.
        /// </summary>
        private Material[] PieceMaterials(Material[] originals, int subMeshCount)
        {
            Material cap = CapMaterial;
            if (cap == null && originals.Length > 0)
            {
                cap = originals[0];
            }
            Material[] materials = new Material[subMeshCount];
            for (int i = 0; i < subMeshCount - 1; i++)
            {
                materials[i] = (originals.Length > 0) ? originals[Mathf.Min(i, originals.Length - 1)] : cap;
            }
            materials[subMeshCount - 1] = cap;
            return materials;
        }

        private static Mesh CreateMesh(FracturePiece piece, double scaleFactor)
        {
            Mesh mesh = new Mesh();
            Vector3[] vertices = new Vector3[piece.Positions.Count];
            for (int i = 0; i < vertices.Length; i++)
            {
                // Back from the fracture's scaled units to this object's (scale-baked) units.
                vertices[i] = (Vector3)(piece.Positions[i] * (1.0 / scaleFactor));
            }
            mesh.vertices = vertices;
            if (piece.Normals != null)
            {
                mesh.normals = piece.Normals.ToArray();
            }
            if (piece.Tangents != null)
            {
                mesh.tangents = piece.Tangents.ToArray();
            }
            if (piece.UV != null)
            {
                mesh.uv = piece.UV.ToArray();
            }
            if (piece.UV2 != null)
            {
                mesh.uv2 = piece.UV2.ToArray();
            }
            if (piece.Colors != null)
            {
                mesh.colors = piece.Colors.ToArray();
            }
            if (piece.Colors32 != null)
            {
                mesh.colors32 = piece.Colors32.ToArray();
            }
            mesh.subMeshCount = piece.Triangles.Length;
            for (int i = 0; i < piece.Triangles.Length; i++)
            {
                mesh.SetTriangles(piece.Triangles[i].ToArray(), i);
            }
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
