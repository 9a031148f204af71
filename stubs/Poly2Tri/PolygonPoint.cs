// Stand-in for Poly2Tri's PolygonPoint: a 2D polygon corner. The triangulation hands back these
// same objects as its triangles' corners.
namespace Poly2Tri
{
    public class PolygonPoint
    {
        public double X { get; }
        public double Y { get; }

        public PolygonPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
