/*
 * Holds a double-precision 2D value with componentwise addition, subtraction and scaling by a
 * double; nothing normalizes or clamps the result.
 */
namespace SolsaNor
{
    /// <summary>
    /// A 2D point in double precision: a position on a cutting plane.
    /// </summary>
    public struct Double2
    {
        public double x;
        public double y;

        public Double2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double sqrMagnitude
        {
            get
            {
                // Squared length without a square root: (3, 4) gives 25, and comparing squared
                // lengths orders vectors as their lengths would.
                return x * x + y * y;
            }
        }

        public static Double2 operator +(Double2 a, Double2 b)
        {
            return new Double2(a.x + b.x, a.y + b.y);
        }

        public static Double2 operator -(Double2 a, Double2 b)
        {
            return new Double2(a.x - b.x, a.y - b.y);
        }

        public static Double2 operator *(Double2 a, double d)
        {
            return new Double2(a.x * d, a.y * d);
        }
    }
}
