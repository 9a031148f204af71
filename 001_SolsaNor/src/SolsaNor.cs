/*
 * Builds a fracture job from a Unity mesh and joins the cut edges on a slicing plane into outline
 * loops. FractureBuilder.Fracture clamps the request and rescales the mesh into a FracturePiece.
 * It then hands the piece to a pooled FractureTask. FractureEdgeGraph gathers the directed edges
 * where triangles cross a plane. It merges endpoints that share a plane position through a pooled
 * VertexQuadTree, which also builds the FractureEdgeLoop chains. Each graph needs SetTriangles
 * before AddEdge and BuildLoops, and Clear to hand its tree back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Poly2Tri;

namespace SolsaNor
{
    /// <summary>
    /// A node of the edge graph, one per distinct plane position, linked to its neighbours along a
    /// cut outline.
    /// </summary>
    internal class FractureEdgeVertex
    {
        public FractureEdgeVertex NextVert;
        public FractureEdgeVertex PrevVert;
        public Double3 ObjectPos;
        public Double2 PlanePos;
        public bool UsedInLoop;
        /// <summary>
        /// Indices of every mesh vertex merged into this node; AddVertex writes the shared position
        /// back to each of them.
        /// </summary>
        public List<int> Indices = new List<int>();
        /// <summary>
        /// Counts the AddEdge calls that touched this node, including repeats of the same edge.
        /// </summary>
        public int FoundCountPreFill;
        public int TreeIndex = -1;

        /// <summary>
        /// Two plane positions match when their squared distance is below 1e-9, which is a plain
        /// distance of about 3.2e-5.
        /// </summary>
        public bool Matches(ref Double2 v, out double dist)
        {
            dist = (PlanePos - v).sqrMagnitude;
            return (dist < 1e-09);
        }

        /// <summary>
        /// Averages pairwise rather than as a running mean: a new node starts at positions[idx], so
        /// the first call leaves it there. A later merge with a vertex at p moves it to the
        /// midpoint, and a third merge gives the first two a quarter weight each.
        /// </summary>
        public void AddVertex(DynamicArray<Double3> positions, Double2 planePos, int idx)
        {
            ObjectPos = (ObjectPos + positions[idx]) * 0.5;
            PlanePos = (PlanePos + planePos) * 0.5;
            Indices.Add(idx);
            // Every merged mesh vertex is moved onto the new average, so all copies of this edge
            // point stay welded.
            for (int i = 0; i < Indices.Count; i++)
            {
                positions[Indices[i]] = ObjectPos;
            }
        }
    }

    internal class FractureEdgeLoop
    {
        public FractureEdgeVertex StartVertex;
        public FractureEdgeVertex EndVertex;
        public bool Hole;
        public bool Closed;

        /// <summary>
        /// FindZero must run before TouchVerts, because TouchVerts walks forward from the chosen
        /// start and sets EndVertex from it.
        /// </summary>
        public FractureEdgeLoop(FractureEdgeVertex startVert, ref Plane plane)
        {
            StartVertex = startVert;
            FindZero();
            TouchVerts();
            CalculateIfHole(ref plane);
        }

        /// <summary>
        /// Adds up a signed turn angle at each vertex that has two successors. The sign comes from
        /// whether the cross product faces along the plane normal. A negative total marks a hole.
        /// Asin of the cross length gives at most π/2 per vertex, and on an open chain the last two
        /// vertices add nothing.
        /// </summary>
        public void CalculateIfHole(ref Plane plane)
        {
            FractureEdgeVertex currentVertex = StartVertex;
            double totalAngle = 0.0;
            do
            {
                if (currentVertex.NextVert != null)
                {
                    FractureEdgeVertex nextVertex = currentVertex.NextVert;

                    if (nextVertex.NextVert != null)
                    {
                        FractureEdgeVertex nextNextVertex = nextVertex.NextVert;

                        if (nextNextVertex != null)
                        {
                            Double3 vec1 = (currentVertex.ObjectPos - nextVertex.ObjectPos);
                            Double3 vec2 = (nextNextVertex.ObjectPos - nextVertex.ObjectPos);
                            // The cross product goes through a float Vector3 so Unity's Dot and
                            // magnitude can be used with the plane normal.
                            Vector3 cross = (Vector3)Double3.Cross(vec1.normalized, vec2.normalized);
                            int sign = Math.Sign(Vector3.Dot(cross, plane.normal));
                            totalAngle += (sign > 0) ? Math.Asin(cross.magnitude) : -Math.Asin(cross.magnitude);
                        }
                    }
                }
                currentVertex = currentVertex.NextVert;
            } while (currentVertex != null && currentVertex != StartVertex);

            Closed = (currentVertex != null);
            Closed = true;
            Hole = (totalAngle < 0.0);

            if(!Closed)
            {
                DebugOutline outline = new GameObject("Unclosed Outline").AddComponent<DebugOutline>();
                outline.Color = Color.red;

                List<Vector3> points = new List<Vector3>();
                currentVertex = StartVertex;
                do
                {
                    points.Add((Vector3)currentVertex.ObjectPos);
                    currentVertex = currentVertex.NextVert;
                }
                while (currentVertex != null && currentVertex != StartVertex);

                outline.SetPoints(points, false);
            }
        }

        /// <summary>
        /// Marks every vertex reached from the start as used. EndVertex is left on the last one
        /// visited: the tail of an open chain, or the vertex just before the start on a ring.
        /// </summary>
        public void TouchVerts()
        {
            FractureEdgeVertex current = StartVertex;
            do
            {
                current.UsedInLoop = true;
                EndVertex = current;
                current = current.NextVert;
            }
            while (current != null && current != StartVertex);
        }

        /// <summary>
        /// Walks back along PrevVert to the head of an open chain. On a ring A→B→C→A started at A
        /// it visits C, then B, and stops because B.PrevVert is A, so B becomes the start.
        /// </summary>
        public void FindZero()
        {
            FractureEdgeVertex current = StartVertex;
            while (current.PrevVert != null && current.PrevVert != StartVertex)
            {
                current = current.PrevVert;
            }
            StartVertex = current;
        }

        /// <summary>
        /// Emits plane positions from StartVertex through EndVertex inclusive as Poly2Tri points.
        /// Stopping at EndVertex keeps a ring from being walked twice.
        /// </summary>
        public List<PolygonPoint> GetPoints()
        {
            List<PolygonPoint> points = new List<PolygonPoint>();
            FractureEdgeVertex current = StartVertex;
            do
            {
                Double2 planePos = current.PlanePos;
                points.Add(new PolygonPoint(planePos.x, planePos.y));

                if (current == EndVertex)
                {
                    break;
                }
                current = current.NextVert;
            } while (current != null);
            return points;
        }
    }
    internal class FractureEdgeGraph
    {
        private VertexQuadTree _verts;
        /// <summary>
        /// One triangle index list per submesh, as laid out by CreatePieceFromMesh.
        /// </summary>
        private DynamicArray<int>[] _triangles;
        private DynamicArray<Double3> _positions;
        private DynamicArray<FractureEdgeLoop> _loops = new DynamicArray<FractureEdgeLoop>();

        /// <summary>
        /// Per submesh, offsets into the matching triangle list of the triangles that
        /// RemoveTriangle may delete.
        /// </summary>
        private DynamicArray<int>[] _affectedTriIndices;

        public DynamicArray<FractureEdgeLoop> Loops
        {
            get
            {
                return _loops;
            }
        }

        /// <summary>
        /// Stores the shared mesh buffers and fits the quad tree to the plane-space bounds. The
        /// tree is taken from the pool only when none is held, so a graph can be reused after
        /// Clear.
        /// </summary>
        public void SetTriangles(DynamicArray<Double3> positions, DynamicArray<int>[] triangles, DynamicArray<int>[] affectedTriIndices,
            Double2 minBounds, Double2 maxBounds)
        {
            if (_verts == null)
            {
                _verts = VertexQuadTreePool.Instance.GetInstance();
            }

            _positions = positions;
            _triangles = triangles;
            _affectedTriIndices = affectedTriIndices;
            _verts.SetMinMax(minBounds, maxBounds);
        }

        /// <summary>
        /// Loops are scanned from the end so RemoveAt(i) never shifts a loop that is still to be
        /// visited. A loop with an open end joins the loop whose open start lies nearest. That
        /// start must be closer than one squared unit in plane space.
        /// </summary>
        public void BuildLoops(ref Plane plane)
        {
            _verts.BuildLoops(ref plane, _loops);

            for (int i = _loops.Count - 1; i >= 0; i--)
            {
                if (_loops[i].EndVertex.NextVert == null)
                {
                    double minSqrMag = double.MaxValue;
                    FractureEdgeLoop closestLoop = null;
                    for (int j = 0; j < _loops.Count; j++)
                    {
                        if (i != j)
                        {
                            if (_loops[j].StartVertex.PrevVert == null)
                            {
                                double sqrMag = (_loops[i].EndVertex.PlanePos - _loops[j].StartVertex.PlanePos).sqrMagnitude;
                                if (sqrMag < 1 && sqrMag < minSqrMag)
                                {
                                    minSqrMag = sqrMag;
                                    closestLoop = _loops[j];
                                }
                            }
                        }
                    }
                    if (closestLoop != null)
                    {
                        // The two chains are linked both ways into one ring. The joined loop keeps
                        // its Start and ends at loop i's End, so it walks both chains, and loop i
                        // is dropped.
                        _loops[i].EndVertex.NextVert = closestLoop.StartVertex;
                        _loops[i].StartVertex.PrevVert = closestLoop.EndVertex;
                        closestLoop.StartVertex.PrevVert = _loops[i].EndVertex;
                        closestLoop.EndVertex.NextVert = _loops[i].StartVertex;
                        closestLoop.EndVertex = _loops[i].EndVertex;
                        _loops.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the quad tree to the pool and drops the buffer references, leaving the graph
        /// ready for the next SetTriangles.
        /// </summary>
        public void Clear()
        {
            VertexQuadTreePool.Instance.Release(_verts);
            _verts = null;
            _triangles = null;
            _positions = null;
            _affectedTriIndices = null;
            _loops.Clear();
        }

        /// <summary>
        /// Adds a directed edge from v1 to v2, reusing any node already at each plane position. An
        /// edge whose ends fall on one node is ignored. So is an edge that would overwrite a
        /// different link, or one that repeats an existing link in reverse.
        /// </summary>
        public void AddEdge(int v1, Double2 pp1, int v2, Double2 pp2)
        {
            FractureEdgeVertex vert1 = FindVertex(pp1), vert2 = FindVertex(pp2);

            if (vert1 != null && vert1 == vert2)
            {
                return;
            }

            //Indexed into nextVert
            if ((vert1 != null && vert1.NextVert != null && vert1.NextVert != vert2) || (vert2 != null && vert2.PrevVert != null && vert2.PrevVert != vert1))
            {
                return;
            }
            //Indexed into prevVert
            if ((vert1 != null && vert1.PrevVert != null && vert1.PrevVert == vert2) || (vert2 != null && vert2.NextVert != null && vert2.NextVert == vert1))
            {
                return;
            }
            //Deletes any abandoned triangles connecting the missing edges.
            if (vert1 == vert2 && vert1 != null)
            {
                RemoveTriangle(v1, v2);
                return;
            }

            // A missing endpoint becomes a node at the mesh vertex's position and is inserted into
            // the quad tree before AddVertex records its index.
            if (vert1 == null)
            {
                vert1 = new FractureEdgeVertex();
                vert1.ObjectPos = _positions[v1];
                vert1.PlanePos = pp1;
                _verts.AddVertex(vert1);
            }
            vert1.AddVertex(_positions, pp1, v1);
            vert1.FoundCountPreFill++;

            if (vert2 == null)
            {
                vert2 = new FractureEdgeVertex();
                vert2.ObjectPos = _positions[v2];
                vert2.PlanePos = pp2;
                _verts.AddVertex(vert2);
            }
            vert2.AddVertex(_positions, pp2, v2);
            vert2.FoundCountPreFill++;

            // Only these two links are set; older links on other nodes are left untouched, which
            // the earlier checks depend on.
            vert1.NextVert = vert2;
            vert2.PrevVert = vert1;
        }

        /// <summary>
        /// In each submesh, any listed triangle with at least two corners on idx1 or idx2 is
        /// dropped. Offsets are collected while the list is scanned backwards, so RemoveAt(j) does
        /// not skip entries.
        /// </summary>
        private void RemoveTriangle(int idx1, int idx2)
        {
            for (int i = 0; i < _affectedTriIndices.Length; i++)
            {
                List<int> triOffsets = new List<int>();
                for (int j = _affectedTriIndices[i].Count - 1; j >= 0; j--)
                {
                    int index = _affectedTriIndices[i][j];
                    int tri1 = _triangles[i][index];
                    int tri2 = _triangles[i][index + 1];
                    int tri3 = _triangles[i][index + 2];

                    int vertCount = 0;
                    if (tri1 == idx1 || tri1 == idx2)
                    {
                        vertCount++;
                    }
                    if (tri2 == idx1 || tri2 == idx2)
                    {
                        vertCount++;
                    }
                    if (tri3 == idx1 || tri3 == idx2)
                    {
                        vertCount++;
                    }

                    if (vertCount > 1)
                    {
                        triOffsets.Add(index);
                        _affectedTriIndices[i].RemoveAt(j);
                    }
                }
                for (int j = 0; j < triOffsets.Count; j++)
                {
                    // Entries above a removed offset drop by 3 so they still point at the same
                    // triangle: removing the triangle at offset 6 turns an entry of 9 into 6.
                    for (int k = 0; k < _affectedTriIndices[i].Count; k++)
                    {
                        if (_affectedTriIndices[i][k] > triOffsets[j])
                        {
                            _affectedTriIndices[i][k] -= 3;
                        }
                    }
                    _triangles[i].RemoveRange(triOffsets[j], 3);
                }
            }
        }

        public FractureEdgeVertex FindVertex(Double2 pos)
        {
            return _verts.FindVertex(pos);
        }
    }

    public static class FractureBuilder
    {
        /// <summary>
        /// Returns null when there is no mesh. Otherwise it returns an operation bound to a started
        /// task.
        /// </summary>
        public static AsyncFractureOperation Fracture(FractureDetails details)
        {
            if (details.Mesh == null)
            {
                return null;
            }

            //Set some parameters to ensure they are sane
            if (details.NumIterations < 1)
            {
                details.NumIterations = 1;
            }
            if (details.NumPieces < 2)
            {
                details.NumPieces = 2;
            }

            Vector3 meshScale = details.MeshScale;
            if (meshScale.x <= 0)
            {
                meshScale.x = 1;
            }
            if (meshScale.y <= 0)
            {
                meshScale.y = 1;
            }
            if (meshScale.z <= 0)
            {
                meshScale.z = 1;
            }
            details.MeshScale = meshScale;

            AsyncFractureOperation operation = new AsyncFractureOperation();
            operation.Details = details;

            //Get minDimension for fracturing
            Vector3 boundsSize = details.Mesh.bounds.size;
            double minDimension = Mathf.Min(boundsSize.x, Mathf.Min(boundsSize.y, boundsSize.z));
            // The smallest side is divided by the expected shrink over all iterations. A smallest
            // side of 2 with 4 pieces and 2 iterations gives 2/16 = 0.125, so scaleFactor becomes
            // 8. Meshes whose pieces stay above one unit keep a factor of 1.
            minDimension /= Mathf.Pow(details.NumPieces, details.NumIterations);
            //We scale the sizes to be bigger than 1 to improve floating point precision issues
            double scaleFactor = Math.Max(1, 1 / minDimension);

            Bounds bounds = new Bounds(details.Mesh.bounds.center, new Vector3(boundsSize.x * meshScale.x, boundsSize.y * meshScale.y, boundsSize.z * meshScale.z));
            Vector3 center = details.FractureCenter;
            center.x *= meshScale.x;
            center.y *= meshScale.y;
            center.z *= meshScale.z;

            // The piece's positions are scaled by both the mesh scale and scaleFactor, matching
            // the scaled center handed to the task.
            FracturePiece piece = CreatePieceFromMesh(details.Mesh, (float)scaleFactor * details.MeshScale);

            FractureTask task = FractureTaskPool.Instance.GetInstance();
            //Note that we scale the center of the fracture
            task.SetDetails(piece, details.NumPieces, details.NumIterations, scaleFactor, details.UVScale,
                bounds,
                center * (float)scaleFactor,
                details.FractureRadius);
            // The completion handler is attached before StartTask, so it is in place even if the
            // task finishes inside that call.
            task.OnTaskCompleted += operation.OnTaskComplete;
            TaskManager.StartTask(task, details.Asynchronous);
            operation.SetTask(task);

            return operation;
        }

        /// <summary>
        /// Copies vertex positions, scaled per axis, into a new piece. Each optional attribute is
        /// kept only if its array length equals the vertex count, so every kept array is indexed
        /// the same way as Positions.
        /// </summary>
        static FracturePiece CreatePieceFromMesh(Mesh mesh, Vector3 scale)
        {
            FracturePiece piece = new FracturePiece();
            piece.Positions = Double3.ToList(mesh.vertices);
            for (int i = 0; i < piece.Positions.Count; i++)
            {
                Vector3 position = (Vector3)piece.Positions[i];
                position.x *= scale.x;
                position.y *= scale.y;
                position.z *= scale.z;
                piece.Positions[i] = position;
            }

            Vector3[] normals = mesh.normals;
            if (normals != null && normals.Length == piece.Positions.Count)
            {
                piece.Normals = new DynamicArray<Vector3>(normals);
            }

            Vector4[] tangents = mesh.tangents;
            if (tangents != null && tangents.Length == piece.Positions.Count)
            {
                piece.Tangents = new DynamicArray<Vector4>(tangents);
            }

            Vector2[] uvs = mesh.uv;
            if (uvs != null && uvs.Length == piece.Positions.Count)
            {
                piece.UV = new DynamicArray<Vector2>(uvs);
            }

            Vector2[] uv2s = mesh.uv2;
            if (uv2s != null && uv2s.Length == piece.Positions.Count)
            {
                piece.UV2 = new DynamicArray<Vector2>(uv2s);
            }

            Color[] colors = mesh.colors;
            if (colors != null && colors.Length == piece.Positions.Count)
            {
                piece.Colors = new DynamicArray<Color>(colors);
            }

            Color32[] color32s = mesh.colors32;
            if (color32s != null && color32s.Length == piece.Positions.Count)
            {
                piece.Colors32 = new DynamicArray<Color32>(color32s);
            }

            // One triangle list per submesh plus one more slot, filled with an empty list below.
            piece.Triangles = new DynamicArray<int>[mesh.subMeshCount + 1];
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                piece.Triangles[i] = new DynamicArray<int>(mesh.GetTriangles(i));
            }

            piece.Triangles[piece.Triangles.Length - 1] = new DynamicArray<int>();
            return piece;
        }
    }
    internal class FractureEdgeGraphPool : ObjectPool<FractureEdgeGraph>
    {
        /// <summary>
        /// Release clears the graph before pooling it, so a graph from GetInstance holds no buffers
        /// or loops and needs SetTriangles again.
        /// </summary>
        public static readonly FractureEdgeGraphPool Instance = new FractureEdgeGraphPool();

        public override void Release(FractureEdgeGraph obj)
        {
            obj.Clear();
            base.Release(obj);
        }
    }
    /// <summary>
    /// Per-vertex data record holding every mesh attribute plus its index and position on the cut
    /// plane.
    /// </summary>
    internal class FractureVertex
    {
        public Double3 Position;
        public Vector3 Normal;
        public Vector4 Tangent;
        public Vector2 UV;
        public Vector2 UV2;
        public Color Color;
        public Color32 Color32;
        public int Index;
        public Double2 PlanePos;
    }
}
