// Stand-in for Poly2Tri's P2T entry point. Triangulate fills a Polygon's Triangles with a
// triangulation of the outer ring minus its holes, using only the input points: each hole is
// joined to the ring by a bridge to a vertex it can see, then ears are clipped off the one ring
// that results. Throws when the input cannot be triangulated (fewer than three distinct points,
// no area, a hole outside the outer ring, which Poly2Tri does not take, or no ear or bridge found).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Poly2Tri
{
    public static class P2T
    {
        public static void Triangulate(Polygon polygon)
        {
            List<PolygonPoint> ring = Clean(polygon.Points);
            if (ring.Count < 3) throw new InvalidOperationException("A polygon needs three distinct points.");

            double extent = 0;
            foreach (var p in ring) extent = Math.Max(extent, Math.Max(Math.Abs(p.X), Math.Abs(p.Y)));
            foreach (var h in polygon.Holes) foreach (var p in h.Points) extent = Math.Max(extent, Math.Max(Math.Abs(p.X), Math.Abs(p.Y)));
            // Areas (cross products) below this count as zero.
            double eps = Math.Max(extent * extent, 1e-30) * 1e-14;

            double area = SignedArea(ring);
            if (Math.Abs(area) <= eps) throw new InvalidOperationException("The polygon has no area.");
            if (area < 0) ring.Reverse();

            // Holes wind the other way (clockwise), so the region stays on the left of every edge.
            var holes = new List<List<PolygonPoint>>();
            foreach (var h in polygon.Holes)
            {
                List<PolygonPoint> hole = Clean(h.Points);
                if (hole.Count < 3) continue;
                double holeArea = SignedArea(hole);
                if (Math.Abs(holeArea) <= eps) continue;
                if (!Inside(ring, hole[0])) throw new InvalidOperationException("A hole lies outside the polygon.");
                if (holeArea > 0) hole.Reverse();
                holes.Add(hole);
            }
            // Rightmost holes first, as their bridges are the shortest to find.
            holes.Sort((a, b) => b.Max(p => p.X).CompareTo(a.Max(p => p.X)));
            for (int i = 0; i < holes.Count; i++) ring = Bridge(ring, holes[i], holes.Skip(i + 1).ToList(), eps);

            polygon.Triangles = ClipEars(ring, eps);
        }

        // Drops repeated points (same coordinates as the one before, or a closing repeat of the first).
        static List<PolygonPoint> Clean(List<PolygonPoint> points)
        {
            var result = new List<PolygonPoint>();
            foreach (var p in points)
                if (result.Count == 0 || !Same(result[result.Count - 1], p)) result.Add(p);
            while (result.Count > 1 && Same(result[0], result[result.Count - 1])) result.RemoveAt(result.Count - 1);
            return result;
        }

        static bool Same(PolygonPoint a, PolygonPoint b) => a.X == b.X && a.Y == b.Y;

        static double Cross(PolygonPoint o, PolygonPoint a, PolygonPoint b)
            => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        static double SignedArea(List<PolygonPoint> ring)
        {
            double sum = 0;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                sum += ring[j].X * ring[i].Y - ring[i].X * ring[j].Y;
            return sum * 0.5;
        }

        // Even-odd rule: a ray to +x crosses the ring an odd number of times from inside.
        static bool Inside(List<PolygonPoint> ring, PolygonPoint p)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                PolygonPoint a = ring[i], b = ring[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside;
        }

        // Whether the direction from v toward target enters the region, which lies left of the
        // edges prev->v and v->next.
        static bool InCone(PolygonPoint prev, PolygonPoint v, PolygonPoint next, PolygonPoint target)
        {
            double ex1 = next.X - v.X, ey1 = next.Y - v.Y;
            double ex0 = prev.X - v.X, ey0 = prev.Y - v.Y;
            double dx = target.X - v.X, dy = target.Y - v.Y;
            double e1CrossD = ex1 * dy - ey1 * dx;
            double dCrossE0 = dx * ey0 - dy * ex0;
            if (ex1 * ey0 - ey1 * ex0 > 0) return e1CrossD > 0 && dCrossE0 > 0;
            // Reflex (or straight) corner: inside unless within the outer wedge from e0 to e1.
            return !(dCrossE0 <= 0 && e1CrossD <= 0);
        }

        // Whether segments ab and cd meet (touching counts).
        static bool Intersects(PolygonPoint a, PolygonPoint b, PolygonPoint c, PolygonPoint d)
        {
            double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && OnSegment(a, b, c)) || (d2 == 0 && OnSegment(a, b, d)) ||
                   (d3 == 0 && OnSegment(c, d, a)) || (d4 == 0 && OnSegment(c, d, b));
        }

        static bool OnSegment(PolygonPoint a, PolygonPoint b, PolygonPoint p)
            => Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X) && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);

        // Whether segment ab crosses an edge of the ring, other than edges that end at a or b.
        static bool Crosses(PolygonPoint a, PolygonPoint b, List<PolygonPoint> ring)
        {
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                PolygonPoint c = ring[j], d = ring[i];
                if (Same(c, a) || Same(c, b) || Same(d, a) || Same(d, b)) continue;
                if (Intersects(a, b, c, d)) return true;
            }
            return false;
        }

        // Joins the hole into the ring through the shortest bridge that stays inside the region:
        // ring ... r, h, (around the hole), h, r ... ring. The bridge's two ends appear twice.
        static List<PolygonPoint> Bridge(List<PolygonPoint> ring, List<PolygonPoint> hole, List<List<PolygonPoint>> otherHoles, double eps)
        {
            var pairs = new List<(int r, int h, double d)>();
            for (int r = 0; r < ring.Count; r++)
                for (int h = 0; h < hole.Count; h++)
                {
                    double dx = ring[r].X - hole[h].X, dy = ring[r].Y - hole[h].Y;
                    pairs.Add((r, h, dx * dx + dy * dy));
                }
            pairs.Sort((a, b) => a.d.CompareTo(b.d));
            foreach (var (r, h, _) in pairs)
            {
                PolygonPoint rp = ring[r], hp = hole[h];
                if (Same(rp, hp)) continue;
                if (!InCone(ring[(r + ring.Count - 1) % ring.Count], rp, ring[(r + 1) % ring.Count], hp)) continue;
                if (!InCone(hole[(h + hole.Count - 1) % hole.Count], hp, hole[(h + 1) % hole.Count], rp)) continue;
                if (Crosses(rp, hp, ring) || Crosses(rp, hp, hole) || otherHoles.Any(o => Crosses(rp, hp, o))) continue;

                var merged = new List<PolygonPoint>(ring.Count + hole.Count + 2);
                merged.AddRange(ring.Take(r + 1));
                for (int k = 0; k <= hole.Count; k++) merged.Add(hole[(h + k) % hole.Count]);
                merged.Add(rp);
                merged.AddRange(ring.Skip(r + 1));
                return merged;
            }
            throw new InvalidOperationException("No bridge from a hole to the outer ring.");
        }

        // Clips convex corners whose triangle holds no other point of the ring, until three are
        // left. A first pass counts points on a triangle's edge as blocking; if no corner passes,
        // only points strictly inside block.
        static List<DelaunayTriangle> ClipEars(List<PolygonPoint> ring, double eps)
        {
            var triangles = new List<DelaunayTriangle>();
            int n = ring.Count;
            var prev = new int[n];
            var next = new int[n];
            for (int i = 0; i < n; i++)
            {
                prev[i] = (i + n - 1) % n;
                next[i] = (i + 1) % n;
            }
            int count = n, current = 0;
            while (count > 3)
            {
                int ear = FindEar(ring, prev, next, current, count, eps, true);
                if (ear < 0) ear = FindEar(ring, prev, next, current, count, eps, false);
                if (ear < 0)
                {
                    // What is left has no area (collinear points): the region is covered.
                    double left = 0;
                    for (int i = 0, k = current; i < count; i++, k = next[k])
                        left += ring[k].X * ring[next[k]].Y - ring[next[k]].X * ring[k].Y;
                    if (Math.Abs(left) <= 2 * eps * count) return triangles;
                    throw new InvalidOperationException("No ear to clip: the polygon crosses itself.");
                }
                triangles.Add(new DelaunayTriangle(ring[prev[ear]], ring[ear], ring[next[ear]]));
                next[prev[ear]] = next[ear];
                prev[next[ear]] = prev[ear];
                current = prev[ear];
                count--;
            }
            if (Cross(ring[prev[current]], ring[current], ring[next[current]]) > eps)
                triangles.Add(new DelaunayTriangle(ring[prev[current]], ring[current], ring[next[current]]));
            return triangles;
        }

        static int FindEar(List<PolygonPoint> ring, int[] prev, int[] next, int start, int count, double eps, bool edgesBlock)
        {
            for (int i = 0, v = start; i < count; i++, v = next[v])
            {
                PolygonPoint a = ring[prev[v]], b = ring[v], c = ring[next[v]];
                if (Cross(a, b, c) <= eps) continue;
                bool blocked = false;
                for (int k = next[next[v]]; k != prev[v] && !blocked; k = next[k])
                {
                    PolygonPoint p = ring[k];
                    if (Same(p, a) || Same(p, b) || Same(p, c)) continue;
                    double d1 = Cross(a, b, p), d2 = Cross(b, c, p), d3 = Cross(c, a, p);
                    blocked = edgesBlock ? (d1 >= -eps && d2 >= -eps && d3 >= -eps) : (d1 > eps && d2 > eps && d3 > eps);
                }
                if (!blocked) return v;
            }
            return -1;
        }
    }
}
