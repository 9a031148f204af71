// Stand-in for Poly2Tri's Polygon: an outer ring of points (either winding) with holes; after
// P2T.Triangulate, Triangles covers the ring minus its holes.
using System.Collections.Generic;

namespace Poly2Tri
{
    public class Polygon
    {
        internal readonly List<PolygonPoint> Points;
        internal readonly List<Polygon> Holes = new List<Polygon>();

        public Polygon(IList<PolygonPoint> points)
        {
            Points = new List<PolygonPoint>(points);
        }

        public void AddHole(Polygon hole) => Holes.Add(hole);

        public IList<DelaunayTriangle> Triangles { get; internal set; } = new List<DelaunayTriangle>();
    }
}
