/*
 * A point with float coordinates; Distance widens each difference to double before squaring and
 * summing them.
 */
using System;

namespace Geometry
{
    public class FloatPoint3D
    {
        public float x;
        public float y;
        public float z;

        public double Distance(FloatPoint3D p)
        {
            double dx = p.x - x;
            double dy = p.y - y;
            double dz = p.z - z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
