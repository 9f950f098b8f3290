/*
 * Tests contour sets, the plane Ellipse built from eigen data, and the tilted Ellipse3D with its
 * sampled contour. The first test checks counts, point order, centre and closing. The ellipse
 * tests place probes just inside and just outside each half-axis and compare areas to π times the
 * half-axes. The Ellipse3D tests check that every contour point satisfies the ellipse equation in
 * its plane, and that the point count and the winding follow the arguments.
 */
using System;
using Geometry;
using Xunit;

namespace MathUtil.Tests
{
    public class ContourTests
    {
        [Fact]
        public void ContourSetCollectsCountsCentresAndClosesItsContours()
        {
            Contour first = new Contour();
            first.addPoint(new DoublePoint3D(0, 0, 0));
            first.addPoint(new DoublePoint3D(2, 0, 0));
            Contour second = new Contour();
            second.addPoint(new DoublePoint3D(0, 2, 3));
            second.addPoint(new DoublePoint3D(2, 2, 3));
            second.addPoint(new DoublePoint3D(1, 1, 9));
            ContourSet set = new ContourSet();
            set.addContour(first);
            set.addContour(second);

            Assert.Equal(2, set.getNrOfContours());
            DoublePoint3D[] all = set.getAllContourPoints();
            Assert.Equal(5, all.Length);
            // Points come out in the order the contours and their points were added.
            Check.Point(2, 0, 0, all[1]);
            Check.Point(1, 1, 9, all[4]);
            // The centre is the mean of all five points: x = (0+2+0+2+1)/5 = 1, y likewise 1, and
            // z = (0+0+3+3+9)/5 = 3.
            Check.Point(1, 1, 3, set.getCenter(), 6);

            set.setClosed(true);
            Assert.True(first.Closed && second.Closed);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(-1)]
        public void EllipseFromEigenDataContainsThePointsWithinItsAxes(int sign)
        {
            // Eigenvalue 4 along 30 degrees (or -30) and eigenvalue 1 across it: half-axes 4 and 2.
            double c = Math.Cos(Math.PI / 6), s = sign * Math.Sin(Math.PI / 6);
            double[][] eigen = { new double[] { -s, c, 1 }, new double[] { c, s, 4 } };
            DoublePoint3D origin = new DoublePoint3D(1, 1, 0);
            Ellipse ellipse = new Ellipse(eigen, origin);

            Assert.Equal(4, ellipse.a, 9);
            Assert.Equal(2, ellipse.b, 9);
            Assert.Equal(sign * Math.PI / 6, ellipse.angle, 9);
            // Probes at 3.9 and 4.1 along (c, s) and at 1.9 and 2.1 along (-s, c) fall on either
            // side of the half-axes 4 and 2.
            Assert.True(ellipse.PointInEllipse(new DoublePoint3D(1 + 3.9 * c, 1 + 3.9 * s, 0)));
            Assert.False(ellipse.PointInEllipse(new DoublePoint3D(1 + 4.1 * c, 1 + 4.1 * s, 0)));
            Assert.True(ellipse.PointInEllipse(new DoublePoint3D(1 - 1.9 * s, 1 + 1.9 * c, 0)));
            Assert.False(ellipse.PointInEllipse(new DoublePoint3D(1 - 2.1 * s, 1 + 2.1 * c, 0)));
            // The area is π · 4 · 2 = 8π.
            Assert.Equal(8 * Math.PI, ellipse.getArea(), 9);
        }

        static Ellipse3D TiltedEllipse()
        {
            // Both axes are unit length, perpendicular and have no x part, so the ellipse lies in
            // the plane x = 1 with normal (1, 0, 0), and its area is π · 3 · 2 = 6π.
            return new Ellipse3D(3, 2, new DoublePoint3D(1, 2, 3), new DoubleVector3D(0, 0.6, 0.8), new DoubleVector3D(0, -0.8, 0.6));
        }

        [Fact]
        public void Ellipse3DContourLiesOnTheEllipse()
        {
            Ellipse3D ellipse = TiltedEllipse();
            Check.Point(1, 0, 0, ellipse.calcNormal());
            Assert.Equal(6 * Math.PI, ellipse.getArea(), 9);

            Contour contour = ellipse.getEllipseAsContour(12);
            // The first point is the origin plus 3 along xAxis: (1, 3.8, 5.4).
            Check.Point(1, 2 + 3 * 0.6, 3 + 3 * 0.8, contour.pointList[0]);
            foreach (DoublePoint3D p in contour.pointList)
            {
                DoubleVector3D d = p - ellipse.origin;
                Assert.Equal(0, d.x, 9);
                // The projections onto the unit axes, divided by the half-axes 3 and 2, must
                // satisfy u² + v² = 1.
                Assert.Equal(1, Math.Pow(d * ellipse.xAxis / 3, 2) + Math.Pow(d * ellipse.yAxis / 2, 2), 9);
            }
            // Counter-clockwise: the second point has turned towards +yAxis.
            Assert.True((contour.pointList[1] - ellipse.origin) * ellipse.yAxis > 0);
        }

        [Theory]
        [InlineData(6)]
        [InlineData(36)]
        [InlineData(100)]
        [InlineData(360)]
        public void Ellipse3DContourHasExactlyTheAskedPointsInBothOrders(int n)
        {
            Ellipse3D ellipse = TiltedEllipse();
            foreach (bool reverse in new[] { false, true })
            {
                Contour contour = ellipse.getEllipseAsContour(n, reverse);
                Assert.Equal(n, contour.getNrOfPoints());
                // The last point is one step before the first, on the side the order walks from.
                double side = (contour.pointList[n - 1] - ellipse.origin) * ellipse.yAxis;
                Assert.True(reverse ? side > 0 : side < 0);
            }
        }
    }
}
