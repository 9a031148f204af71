// Stand-in for Poly2Tri's DelaunayTriangle: one output triangle, its three corners counter-clockwise
// (positive area in x, y). The corners are the input PolygonPoint objects themselves.
namespace Poly2Tri
{
    public class DelaunayTriangle
    {
        public PolygonPoint[] Points { get; }

        public DelaunayTriangle(PolygonPoint a, PolygonPoint b, PolygonPoint c)
        {
            Points = new[] { a, b, c };
        }
    }
}
