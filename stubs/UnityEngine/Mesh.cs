// Stand-in for the Unity engine's Mesh: vertex streams, submesh triangle lists and bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        List<int[]> _triangles = new List<int[]> { new int[0] };
        /// <summary>
        /// The vertex streams are plain fields, so writing an element through them changes the mesh
        /// at once; in Unity these properties hand out copies that must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public Bounds bounds;

        public int subMeshCount
        {
            get => _triangles.Count;
            set
            {
                while (_triangles.Count < value) _triangles.Add(new int[0]);
                if (_triangles.Count > value) _triangles.RemoveRange(value, _triangles.Count - value);
            }
        }
        public int[] triangles { get => _triangles.SelectMany(t => t).ToArray(); set { _triangles = new List<int[]> { value }; RecalculateBounds(); } }
        public int[] GetTriangles(int submesh) => (int[])_triangles[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshCount = Math.Max(subMeshCount, submesh + 1);
            _triangles[submesh] = (int[])triangles.Clone();
            RecalculateBounds();
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy._triangles = _triangles.Select(t => (int[])t.Clone()).ToList();
            return copy;
        }
    }
}
