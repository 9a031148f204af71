using System;

namespace SolsaNor
{
    /// <summary>
    /// A rigid frame (rotation and translation, no scaling) in double precision, stored as the
    /// top three rows of a 4x4 matrix. Built on a plane, it maps plane space (x, y on the plane,
    /// z along the normal) to object space, so distances in plane units equal object units.
    /// </summary>
    public struct DoubleMatrix
    {
        private double _m00, _m01, _m02, _m03;
        private double _m10, _m11, _m12, _m13;
        private double _m20, _m21, _m22, _m23;

        /// <summary>
        /// The frame's origin is point and its z axis is normal. x is any axis across the normal
        /// and y = normal × x, so x × y = normal.
        /// </summary>
        public DoubleMatrix(Double3 point, Double3 normal)
        {
            Double3 zAxis = normal.normalized;
            // Crosses with the world axis least aligned with the normal, so the result never
            // degenerates.
            Double3 other = (Math.Abs(zAxis.x) < 0.5) ? new Double3(1, 0, 0) : new Double3(0, 1, 0);
            Double3 xAxis = Double3.Cross(other, zAxis).normalized;
            Double3 yAxis = Double3.Cross(zAxis, xAxis);

            _m00 = xAxis.x; _m01 = yAxis.x; _m02 = zAxis.x; _m03 = point.x;
            _m10 = xAxis.y; _m11 = yAxis.y; _m12 = zAxis.y; _m13 = point.y;
            _m20 = xAxis.z; _m21 = yAxis.z; _m22 = zAxis.z; _m23 = point.z;
        }

        /// <summary>
        /// The rotation is orthonormal, so its inverse is its transpose and the translation is
        /// the old one rotated back and negated.
        /// </summary>
        public DoubleMatrix inverse
        {
            get
            {
                DoubleMatrix inv = new DoubleMatrix();
                inv._m00 = _m00; inv._m01 = _m10; inv._m02 = _m20;
                inv._m10 = _m01; inv._m11 = _m11; inv._m12 = _m21;
                inv._m20 = _m02; inv._m21 = _m12; inv._m22 = _m22;
                inv._m03 = -(inv._m00 * _m03 + inv._m01 * _m13 + inv._m02 * _m23);
                inv._m13 = -(inv._m10 * _m03 + inv._m11 * _m13 + inv._m12 * _m23);
                inv._m23 = -(inv._m20 * _m03 + inv._m21 * _m13 + inv._m22 * _m23);
                return inv;
            }
        }

        public Double3 MultiplyPoint(Double3 p)
        {
            return new Double3(
                _m00 * p.x + _m01 * p.y + _m02 * p.z + _m03,
                _m10 * p.x + _m11 * p.y + _m12 * p.z + _m13,
                _m20 * p.x + _m21 * p.y + _m22 * p.z + _m23);
        }
    }
}
