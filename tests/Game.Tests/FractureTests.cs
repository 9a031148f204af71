/*
 * Tests the fracture code on a box mesh. FractureBuilder.Fracture splits the box into pieces,
 * either at once or over frames, and AssertPiecesFillBox proves the pieces are closed, lie inside
 * the box and together fill its volume. Other tests drive the lower layers by hand:
 * FractureEdgeGraph joining cut edges into loops, FracturePiece.Slice capping a cut, and the
 * FractureGeometry component replacing a scene box with rigidbody pieces. Piece positions are
 * stored scaled by the operation's ScaleFactor, so the checks divide it back out before comparing
 * with the box.
 */
using System;
using SolsaNor;
using UnityEngine;
using Xunit;

public class FractureTests
{
    /// <summary>
    /// The box spans (-0.5, -0.5, -0.75) to (1.5, 0.5, 0.75), a volume of 2 × 1 × 1.5 = 3.
    /// </summary>
    static readonly Vector3 BoxCenter = new Vector3(0.5f, 0f, 0f);
    static readonly Vector3 BoxSize = new Vector3(2f, 1f, 1.5f);
    /// <summary>
    /// Slack for floating-point error on each coordinate and on the cap areas.
    /// </summary>
    const double Epsilon = 1e-4;

    // Checks that every piece lies in the box and is closed (caps included): the signed
    // tetrahedron volumes of all the pieces' triangles add up to the box's volume.
    static void AssertPiecesFillBox(AsyncFractureOperation operation, int expectedPieces)
    {
        Assert.Equal(expectedPieces, operation.Pieces.Count);
        Vector3 min = BoxCenter - BoxSize * 0.5f, max = BoxCenter + BoxSize * 0.5f;
        double total = 0;
        foreach (FracturePiece piece in operation.Pieces)
        {
            // The last sub-mesh holds the cut caps; a piece without them would be open where it
            // was cut.
            Assert.True(piece.Triangles[piece.Triangles.Length - 1].Count > 0, "a piece has no cap");
            double volume = 0;
            foreach (DynamicArray<int> tris in piece.Triangles)
            {
                for (int t = 0; t < tris.Count; t += 3)
                {
                    // Multiplying by 1 / ScaleFactor brings the stored positions back to mesh
                    // units.
                    Double3 p0 = piece.Positions[tris[t]] * (1 / operation.ScaleFactor);
                    Double3 p1 = piece.Positions[tris[t + 1]] * (1 / operation.ScaleFactor);
                    Double3 p2 = piece.Positions[tris[t + 2]] * (1 / operation.ScaleFactor);
                    // Signed volume of the tetrahedron from the origin to this triangle. Over a
                    // closed, outward-wound surface these sum to the enclosed volume wherever the
                    // origin lies.
                    volume += Double3.Dot(p0, Double3.Cross(p1, p2)) / 6;
                    foreach (Double3 p in new[] { p0, p1, p2 })
                    {
                        Assert.InRange(p.x, min.x - Epsilon, max.x + Epsilon);
                        Assert.InRange(p.y, min.y - Epsilon, max.y + Epsilon);
                        Assert.InRange(p.z, min.z - Epsilon, max.z + Epsilon);
                    }
                }
            }
            Assert.True(volume > 0, "a piece is inside out or empty");
            total += volume;
        }
        double boxVolume = BoxSize.x * BoxSize.y * BoxSize.z;
        // The pieces must fill the box within one part in ten thousand: 3 ± 0.0003.
        Assert.InRange(total, boxVolume * (1 - 1e-4), boxVolume * (1 + 1e-4));
    }

    [Fact]
    public void BoxBreaksIntoClosedPiecesThatFillIt()
    {
        Engine.Init();
        var details = new FractureDetails { Mesh = Player.SceneTable.BoxMesh(BoxCenter, BoxSize), NumPieces = 3, NumIterations = 2, FractureCenter = BoxCenter, FractureRadius = 0.3f };

        AsyncFractureOperation operation = FractureBuilder.Fracture(details);

        // Without Asynchronous, the operation is already complete when Fracture returns.
        Assert.True(operation.IsComplete);
        // 9 pieces: 3 per pass over 2 passes, 3 × 3.
        AssertPiecesFillBox(operation, 9);
    }

    [Fact]
    public void AsynchronousFractureCompletes()
    {
        Engine.Init();
        var details = new FractureDetails { Mesh = Player.SceneTable.BoxMesh(BoxCenter, BoxSize), NumPieces = 2, NumIterations = 2, FractureCenter = BoxCenter, FractureRadius = 0.3f, Asynchronous = true };

        AsyncFractureOperation operation = FractureBuilder.Fracture(details);

        // Asynchronous work needs frames to finish, and up to 600 are allowed. 2 pieces over 2
        // passes then give 2 × 2 = 4.
        Assert.True(Engine.RunUntil(() => operation.IsComplete, 600));
        AssertPiecesFillBox(operation, 4);
    }

    [Fact]
    public void CutVerticesKeepUnitTangentsAndTheirHandedness()
    {
        Engine.Init();
        Mesh mesh = Player.SceneTable.BoxMesh(BoxCenter, BoxSize);
        var tangents = new Vector4[mesh.vertices.Length];
        for (int i = 0; i < tangents.Length; i++)
            tangents[i] = mesh.normals[i].x == 0 ? new Vector4(1, 0, 0, -1) : new Vector4(0, 0, 1, -1);
        mesh.tangents = tangents;
        var details = new FractureDetails { Mesh = mesh, NumPieces = 3, NumIterations = 2, FractureCenter = BoxCenter, FractureRadius = 0.3f };

        AsyncFractureOperation operation = FractureBuilder.Fracture(details);

        foreach (FracturePiece piece in operation.Pieces)
        {
            // The box's own faces, cut vertices included (caps, the last sub-mesh, have none).
            for (int s = 0; s < piece.Triangles.Length - 1; s++)
            {
                for (int t = 0; t < piece.Triangles[s].Count; t++)
                {
                    Vector4 tangent = piece.Tangents[piece.Triangles[s][t]];
                    // Tangents on cut vertices must stay unit length within 1e-4 and keep w = -1.
                    Assert.Equal(-1f, tangent.w);
                    Assert.InRange(tangent.x * tangent.x + tangent.y * tangent.y + tangent.z * tangent.z, 1 - 1e-4, 1 + 1e-4);
                }
            }
        }
    }

    [Fact]
    public void BrokenCutOutlineIsJoinedIntoOneLoopWithAllItsPoints()
    {
        // Two open chains, 0-1-2 and 3-4-5, whose ends lie within a unit of the other's start.
        Vector2[] corners = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(8, 0), new Vector2(8.5f, 0.5f), new Vector2(4, 4), new Vector2(0.5f, 0.5f) };
        var positions = new DynamicArray<Double3>();
        foreach (Vector2 c in corners) positions.Add(new Double3(c.x, c.y, 0));
        var graph = new FractureEdgeGraph();
        // Empty triangle lists and bounds from (0,0) to (9,9) that hold every corner, so only the
        // added edges form the outline.
        graph.SetTriangles(positions, new[] { new DynamicArray<int>() }, new[] { new DynamicArray<int>() }, new Double2(0, 0), new Double2(9, 9));
        // Adds edges 0-1, 1-2, 3-4 and 4-5. The gaps from 2 to 3 and from 5 to 0 are each
        // sqrt(0.5), about 0.71.
        foreach (int from in new[] { 0, 1, 3, 4 })
            graph.AddEdge(from, new Double2(corners[from].x, corners[from].y), from + 1, new Double2(corners[from + 1].x, corners[from + 1].y));
        // The plane z = 0, on which all the corners lie.
        var plane = new Plane(Vector3.forward, Vector3.zero);

        graph.BuildLoops(ref plane);

        Assert.Equal(1, graph.Loops.Count);
        // The two chains join into one loop that keeps all six corners.
        Assert.Equal(6, graph.Loops[0].GetPoints().Count);
    }

    [Fact]
    public void OpenChainIsNotJoinedIntoAClosedRing()
    {
        // A closed square 0-1-2-3 and an open chain 4-5-6 whose end lies within a unit of the
        // ring's start (corner 1).
        Vector2[] corners = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(8, 8), new Vector2(8, 2), new Vector2(4.5f, 0.5f) };
        var positions = new DynamicArray<Double3>();
        foreach (Vector2 c in corners) positions.Add(new Double3(c.x, c.y, 0));
        var graph = new FractureEdgeGraph();
        graph.SetTriangles(positions, new[] { new DynamicArray<int>() }, new[] { new DynamicArray<int>() }, new Double2(0, 0), new Double2(9, 9));
        // Edge 3-0 closes the square. The chain ends at (4.5, 0.5), about 0.71 from corner 1.
        foreach (var (from, to) in new[] { (0, 1), (1, 2), (2, 3), (3, 0), (4, 5), (5, 6) })
            graph.AddEdge(from, new Double2(corners[from].x, corners[from].y), to, new Double2(corners[to].x, corners[to].y));
        var plane = new Plane(Vector3.forward, Vector3.zero);

        graph.BuildLoops(ref plane);

        var ring = graph.Loops[0].GetPoints();
        // The ring keeps just its four corners, starting at corner 1, with none of the chain's
        // points spliced in.
        Assert.Equal("4,0 4,4 0,4 0,0", string.Join(" ", ring.ConvertAll(p => p.X + "," + p.Y)));
    }

    [Fact]
    public void CutHoleIsCappedOnlyInTheOutlineAroundIt()
    {
        // A 2-unit box with a 1-unit cavity, and a 2-unit box beside it. Cut across the middle:
        // two outlines, the first with a hole, so the caps cover 4 - 1 + 4.
        var piece = new FracturePiece { Positions = new DynamicArray<Double3>(), Triangles = new[] { new DynamicArray<int>(), new DynamicArray<int>() } };
        // Size 2 is the outer box; -1 marks the cavity, whose size is taken as 1 and whose winding
        // is flipped; the second 2-unit box sits at x = 3.
        foreach (var (center, size) in new[] { (Vector3.zero, 2f), (Vector3.zero, -1f), (new Vector3(3, 0, 0), 2f) })
        {
            Mesh box = Player.SceneTable.BoxMesh(center, Vector3.one * Math.Abs(size));
            int first = piece.Positions.Count;
            foreach (Vector3 v in box.vertices) piece.Positions.Add(v);
            int[] tris = box.triangles;
            // The cavity's faces point inward.
            for (int t = 0; t < tris.Length; t += 3)
                foreach (int k in size > 0 ? new[] { 0, 1, 2 } : new[] { 0, 2, 1 })
                    piece.Triangles[0].Add(first + tris[t + k]);
        }
        var plane = new Plane(Vector3.up, Vector3.zero);

        piece.Slice(ref plane, true);

        double area = 0;
        // After the slice, sub-mesh 1 holds the caps the cut added.
        DynamicArray<int> caps = piece.Triangles[1];
        for (int t = 0; t < caps.Count; t += 3)
        {
            Double3 cross = Double3.Cross(piece.Positions[caps[t + 1]] - piece.Positions[caps[t]], piece.Positions[caps[t + 2]] - piece.Positions[caps[t]]);
            // Each triangle's area is half the length of the cross product of two of its edges.
            area += Math.Sqrt(Double3.Dot(cross, cross)) / 2;
        }
        // Expected area: 2 × 2 - 1 × 1 + 2 × 2 = 7.
        Assert.InRange(area, 7 - Epsilon, 7 + Epsilon);
    }

    [Fact]
    public void FractureGeometryReplacesTheBoxWithRigidbodyPieces()
    {
        Engine.Init();
        var box = new GameObject("Box");
        box.transform.position = new Vector3(3, 0, 0);
        // A unit mesh scaled by (2, 1, 1) at (3, 0, 0) gives a world box from x = 2 to 4, with y
        // and z from -0.5 to 0.5.
        box.transform.localScale = new Vector3(2, 1, 1);
        box.AddComponent<MeshFilter>().sharedMesh = Player.SceneTable.BoxMesh(Vector3.zero, Vector3.one);
        var renderer = box.AddComponent<MeshRenderer>();
        var collider = box.AddComponent<BoxCollider>();
        var fracture = box.AddComponent<FractureGeometry>();
        fracture.NumPieces = 2;
        fracture.NumIterations = 2;

        AsyncFractureResult result = fracture.Fracture(new Vector3(0.1f, 0f, 0f));

        // The result finishes over frames, and up to 600 are allowed.
        Assert.True(Engine.RunUntil(() => result.IsComplete, 600));
        Transform root = result.PiecesRoot.transform;
        Assert.Equal(box.transform, root.parent);
        // 2 pieces over 2 passes give 4 children under PiecesRoot, which is itself a child of the
        // box.
        Assert.Equal(4, root.childCount);
        foreach (Transform piece in root)
        {
            Assert.NotNull(piece.GetComponent<Rigidbody>());
            Mesh mesh = piece.GetComponent<MeshFilter>().sharedMesh;
            // Each piece has two sub-meshes and two materials: the box's surface and the cut caps.
            Assert.Equal(2, mesh.subMeshCount);
            Assert.Equal(2, piece.GetComponent<MeshRenderer>().sharedMaterials.Length);
            foreach (Vector3 v in mesh.vertices)
            {
                // The world box is 2 x 1 x 1 around (3, 0, 0).
                Vector3 world = piece.TransformPoint(v);
                Assert.InRange(world.x, 2f - 1e-3f, 4f + 1e-3f);
                Assert.InRange(Math.Abs(world.y), 0f, 0.5f + 1e-3f);
                Assert.InRange(Math.Abs(world.z), 0f, 0.5f + 1e-3f);
            }
        }
        // The original box is left with its renderer and collider disabled.
        Assert.False(renderer.enabled);
        Assert.False(collider.enabled);
    }
}
