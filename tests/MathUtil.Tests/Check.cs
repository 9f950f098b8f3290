/*
 * Asserts that a point or vector has the expected three coordinates to the given decimal places,
 * nine by default.
 */
using Geometry;
using Xunit;

namespace MathUtil.Tests
{
    static class Check
    {
        public static void Point(double x, double y, double z, Tuple3D p, int precision = 9)
        {
            Assert.Equal(x, p.x, precision);
            Assert.Equal(y, p.y, precision);
            Assert.Equal(z, p.z, precision);
        }
    }
}
