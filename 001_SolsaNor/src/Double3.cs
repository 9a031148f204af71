/*
 * Holds a double-precision 3D vector with the arithmetic the cutting code needs: cross and dot
 * products, lerp, normalizing and signed distance to a Unity Plane. Vector3 arrays widen into it
 * through ToList, and results narrow back only by an explicit cast.
 */
using System;
using UnityEngine;

namespace SolsaNor
{
    /// <summary>
    /// A 3D vector in double precision, so that repeated cuts do not lose float precision.
    /// Converts from Vector3 implicitly and back to Vector3 only explicitly (narrowing).
    /// </summary>
    public struct Double3
    {
        public double x;
        public double y;
        public double z;

        public Double3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Double3 normalized
        {
            get
            {
                double magnitude = Math.Sqrt(x * x + y * y + z * z);
                // A zero vector has no direction, so it comes back as zero rather than NaN;
                // RandomDirection rejects near-zero vectors before normalizing.
                if (magnitude == 0.0)
                {
                    return new Double3(0, 0, 0);
                }
                return new Double3(x / magnitude, y / magnitude, z / magnitude);
            }
        }

        /// <summary>
        /// Signed like Unity's Plane: positive on the side the normal points to.
        /// </summary>
        public double DistanceToPlane(ref Plane plane)
        {
            // Uses plane.normal as stored, so the result is a true distance only for a unit
            // normal: normal (0, 1, 0), distance -2 and y = 5 give 3.
            return plane.normal.x * x + plane.normal.y * y + plane.normal.z * z + plane.distance;
        }

        public static Double3 Cross(Double3 a, Double3 b)
        {
            return new Double3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static double Dot(Double3 a, Double3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Double3 Lerp(Double3 a, Double3 b, double t)
        {
            // t is not clamped: 0 gives a, 1 gives b, and values outside that range extrapolate
            // along the line.
            return a + (b - a) * t;
        }

        public static DynamicArray<Double3> ToList(Vector3[] vectors)
        {
            // Capacity is reserved for every element up front, so the Adds below never regrow the
            // array.
            DynamicArray<Double3> list = new DynamicArray<Double3>(vectors.Length);
            for (int i = 0; i < vectors.Length; i++)
            {
                list.Add(vectors[i]);
            }
            return list;
        }

        public static Double3 operator +(Double3 a, Double3 b)
        {
            return new Double3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Double3 operator -(Double3 a, Double3 b)
        {
            return new Double3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Double3 operator *(Double3 a, double d)
        {
            return new Double3(a.x * d, a.y * d, a.z * d);
        }

        public static implicit operator Double3(Vector3 v)
        {
            return new Double3(v.x, v.y, v.z);
        }

        public static explicit operator Vector3(Double3 v)
        {
            // Each component rounds to the nearest float, so the precision kept through the cuts
            // is lost here.
            return new Vector3((float)v.x, (float)v.y, (float)v.z);
        }
    }
}
