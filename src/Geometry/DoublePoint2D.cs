/*
 * A point in the plane with double coordinates and its Euclidean distance to another point; (0, 0)
 * to (3, 4) gives 5.
 */
using System;

namespace Geometry
{
    public class DoublePoint2D
    {
        public double x;
        public double y;

        public DoublePoint2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double Distance(DoublePoint2D p)
        {
            double dx = p.x - x;
            double dy = p.y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
