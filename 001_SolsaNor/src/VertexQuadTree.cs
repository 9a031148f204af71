using System.Collections.Generic;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// The cut's edge vertices indexed by their 2D plane position, for fast FindVertex.
    /// </summary>
    internal class VertexQuadTree
    {
        // A leaf splits in four once it holds more vertices than this.
        private const int MaxLeafVertices = 8;
        private const int MaxDepth = 16;
        // Merging moves a vertex by up to half the match distance (about 3.2e-05), so a search
        // looks this far around the point, well beyond any drift.
        private const double SearchMargin = 1e-3;

        private class Node
        {
            public Double2 Center;
            public Double2 HalfSize;
            public int Depth;
            public Node[] Children;
            public List<FractureEdgeVertex> Vertices = new List<FractureEdgeVertex>();
        }

        private Node _root;
        // Every vertex in the order added, so BuildLoops walks them in a fixed order.
        private readonly DynamicArray<FractureEdgeVertex> _vertices = new DynamicArray<FractureEdgeVertex>();

        /// <summary>
        /// Empties the tree and sets the area it covers. Vertices outside it still go into the
        /// outermost cells, so bounds that are too small (or inverted, when nothing was cut) only
        /// make the search slower.
        /// </summary>
        public void SetMinMax(Double2 min, Double2 max)
        {
            Clear();
            _root = new Node();
            _root.Center = (min + max) * 0.5;
            _root.HalfSize = (max - min) * 0.5;
            // Inverted bounds (double.MaxValue corners) would give infinite or NaN cells.
            if (!(_root.HalfSize.x >= 0 && _root.HalfSize.y >= 0 && _root.HalfSize.x < double.MaxValue && _root.HalfSize.y < double.MaxValue))
            {
                _root.Center = new Double2(0, 0);
                _root.HalfSize = new Double2(0, 0);
            }
        }

        public void Clear()
        {
            _root = null;
            _vertices.Clear();
        }

        public void AddVertex(FractureEdgeVertex vertex)
        {
            if (_root == null)
            {
                SetMinMax(vertex.PlanePos, vertex.PlanePos);
            }
            vertex.TreeIndex = _vertices.Count;
            _vertices.Add(vertex);

            Node node = _root;
            while (node.Children != null)
            {
                node = node.Children[ChildIndex(node, vertex.PlanePos)];
            }
            node.Vertices.Add(vertex);
            if (node.Vertices.Count > MaxLeafVertices && node.Depth < MaxDepth)
            {
                Split(node);
            }
        }

        /// <summary>
        /// The vertex whose plane position Matches pos most closely, or null when none does.
        /// </summary>
        public FractureEdgeVertex FindVertex(Double2 pos)
        {
            FractureEdgeVertex best = null;
            double bestDist = double.MaxValue;
            if (_root != null)
            {
                FindVertex(_root, ref pos, ref best, ref bestDist);
            }
            return best;
        }

        /// <summary>
        /// Starts a loop at every vertex that no earlier loop has taken in.
        /// </summary>
        public void BuildLoops(ref Plane plane, DynamicArray<FractureEdgeLoop> loops)
        {
            for (int i = 0; i < _vertices.Count; i++)
            {
                if (!_vertices[i].UsedInLoop)
                {
                    loops.Add(new FractureEdgeLoop(_vertices[i], ref plane));
                }
            }
        }

        private void FindVertex(Node node, ref Double2 pos, ref FractureEdgeVertex best, ref double bestDist)
        {
            if (node.Children == null)
            {
                for (int i = 0; i < node.Vertices.Count; i++)
                {
                    double dist;
                    if (node.Vertices[i].Matches(ref pos, out dist) && dist < bestDist)
                    {
                        bestDist = dist;
                        best = node.Vertices[i];
                    }
                }
                return;
            }
            // Children split at the centre: 0 and 2 take x below it, 0 and 1 take y below it.
            bool left = pos.x - SearchMargin < node.Center.x;
            bool right = pos.x + SearchMargin >= node.Center.x;
            bool bottom = pos.y - SearchMargin < node.Center.y;
            bool top = pos.y + SearchMargin >= node.Center.y;
            if (left && bottom)
            {
                FindVertex(node.Children[0], ref pos, ref best, ref bestDist);
            }
            if (right && bottom)
            {
                FindVertex(node.Children[1], ref pos, ref best, ref bestDist);
            }
            if (left && top)
            {
                FindVertex(node.Children[2], ref pos, ref best, ref bestDist);
            }
            if (right && top)
            {
                FindVertex(node.Children[3], ref pos, ref best, ref bestDist);
            }
        }

        private static int ChildIndex(Node node, Double2 pos)
        {
            return (pos.x < node.Center.x ? 0 : 1) + (pos.y < node.Center.y ? 0 : 2);
        }

        private static void Split(Node node)
        {
            node.Children = new Node[4];
            Double2 quarter = node.HalfSize * 0.5;
            for (int i = 0; i < 4; i++)
            {
                Node child = new Node();
                child.Depth = node.Depth + 1;
                child.HalfSize = quarter;
                child.Center = new Double2(node.Center.x + ((i & 1) == 0 ? -quarter.x : quarter.x),
                                           node.Center.y + ((i & 2) == 0 ? -quarter.y : quarter.y));
                node.Children[i] = child;
            }
            for (int i = 0; i < node.Vertices.Count; i++)
            {
                FractureEdgeVertex vertex = node.Vertices[i];
                node.Children[ChildIndex(node, vertex.PlanePos)].Vertices.Add(vertex);
            }
            node.Vertices.Clear();
        }
    }
}
