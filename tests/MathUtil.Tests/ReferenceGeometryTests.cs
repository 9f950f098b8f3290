/*
 * Exercises ReferenceLine and ReferencePlane on cases solvable by hand: closest points, plane
 * distances, projection, reflection, cuts, Hessian normal form and shifting. A plane built from a
 * normal and a distance uses the normal only as a direction, so (2,0,0) with distance 2 is the
 * plane x = 2, as the cut test shows.
 */
using System;
using Geometry;
using MathUtil.GeometryReference;
using Xunit;

namespace MathUtil.Tests
{
    public class ReferenceGeometryTests
    {
        [Theory]
        // A line off the origin, and one through it, whose normal falls back to x.
        [InlineData(1, 2, 3, 2, 3, 3, 3, 1, 5, 1.5, 2.5, 3)]
        [InlineData(-1, -1, 0, 1, 1, 0, 2, 0, 5, 1, 1, 0)]
        public void LineGivesClosestPointAndDistance(double px, double py, double pz, double qx, double qy, double qz,
            double x, double y, double z, double cx, double cy, double cz)
        {
            ReferenceLine line = new ReferenceLine(new DoublePoint3D(px, py, pz), new DoublePoint3D(qx, qy, qz));
            DoublePoint3D p = new DoublePoint3D(x, y, z);
            // In the first row the direction is (1,1,0) and the offset from p is (2,-1,2). That
            // offset projects to half of (1,1,0), so the closest point is (1.5, 2.5, 3).
            DoublePoint3D closest = line.getClosestPointOnLine(p);
            Check.Point(cx, cy, cz, closest);
            // The reported distance must equal the Euclidean distance to the returned closest
            // point.
            Assert.Equal(p.Distance(closest), line.distanceToLine(p), 9);
        }

        [Fact]
        public void PlaneMeasuresProjectsAndReflects()
        {
            // Normal (0, 0.6, 0.8) through (0, 0, 5): distance 4 from the origin.
            ReferencePlane plane = new ReferencePlane(new DoubleVector3D(0, 3, 4), new DoublePoint3D(0, 0, 5));
            Assert.Equal(4, plane.DistanceToOrigin, 9);
            DoublePoint3D p = new DoublePoint3D(0, 3, 9);

            // The normal is (0, 0.6, 0.8), so n·p = 1.8 + 7.2 = 9, minus 4 gives 5. The float
            // point (0,-3,1) gives -1 - 4 = -5, checked to five places only.
            Assert.Equal(5, plane.signedDistance(p), 9);
            Assert.Equal(-5, plane.signedDistance(new FloatPoint3D { x = 0, y = -3, z = 1 }), 5);
            Assert.Equal(5, plane.absoluteDistance(new FloatPoint3D { x = 0, y = -3, z = 1 }), 5);
            // Projection subtracts 5n from p and reflection subtracts 10n; the check after them
            // expects p itself unchanged.
            Check.Point(0, 0, 5, plane.projectToPlane(p));
            Check.Point(0, -3, 1, plane.reflectPointThroughPlane(p));
            Check.Point(0, 3, 9, p);
            // A vector reflects without the plane offset: its dot product with n is 1, so the
            // result is v - 2n.
            Check.Point(1, -0.6, -0.8, plane.reflectVectorThroughPlane(new DoubleVector3D(1, 0.6, 0.8)));
        }

        [Fact]
        public void PlaneCutsPlaneInALineAndLineInAPoint()
        {
            ReferencePlane z1 = new ReferencePlane(new DoubleVector3D(0, 0, 1), 1);
            ReferenceLine line = z1.cut(new ReferencePlane(new DoubleVector3D(2, 0, 0), 2));
            Check.Point(2, 0, 1, line.getClosestPointOnLine(new DoublePoint3D(0, 0, 0)));
            Assert.Equal(1, Math.Abs(line.Direction.y), 9);

            ReferenceLine crossing = new ReferenceLine(new DoublePoint3D(1, 0, 0), new DoublePoint3D(1, 1, 2));
            // The line from (1,0,0) to (1,1,2) reaches z = 1 halfway along.
            Check.Point(1, 0.5, 1, z1.cut(crossing, 1e-9));
        }

        [Fact]
        public void ParallelPlanesAndLinesDoNotCut()
        {
            ReferencePlane z1 = new ReferencePlane(new DoubleVector3D(0, 0, 1), 1);
            Assert.Null(z1.cut(new ReferencePlane(new DoubleVector3D(0, 0, 3), 2)));
            // An opposite normal counts as parallel as well.
            Assert.Null(z1.cut(new ReferencePlane(new DoubleVector3D(0, 0, -1), 2)));
            DoublePoint3D far = z1.cut(new ReferenceLine(new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0)), 1e-9);
            // A line parallel to the plane yields a point at positive infinity in x rather than
            // null.
            Assert.True(double.IsPositiveInfinity(far.x));
        }

        [Theory]
        // Neither is solved on x = 0 by the first; the first is solved on y = 0, the second on x = 0.
        [InlineData(1, 0, 1, 1.4142135623730951, 1, 0, -1, 0)]
        [InlineData(0, 0.6, 0.8, 1, 0, -0.6, 0.8, 1)]
        public void CutLineLiesInBothPlanes(double ax, double ay, double az, double ad, double bx, double by, double bz, double bd)
        {
            ReferencePlane a = new ReferencePlane(new DoubleVector3D(ax, ay, az), ad);
            ReferencePlane b = new ReferencePlane(new DoubleVector3D(bx, by, bz), bd);
            ReferenceLine line = a.cut(b);
            foreach (double t in new[] { -2.0, 0.0, 3.0 })
            {
                // Whatever point is used as the start, the closest point on the cut line must have
                // zero signed distance to both planes.
                DoublePoint3D p = line.getClosestPointOnLine(new DoublePoint3D(t, t, t));
                Assert.Equal(0, a.signedDistance(p), 9);
                Assert.Equal(0, b.signedDistance(p), 9);
            }
        }

        [Fact]
        public void HessianFormVectorInPlaneAndShift()
        {
            ReferencePlane plane = new ReferencePlane(new DoubleVector3D(0, 0, 1), -2);
            // The normal is flipped so that the negative distance becomes positive.
            plane.calcHessianNormalForm();
            Assert.Equal(2, plane.DistanceToOrigin, 9);
            Check.Point(0, 0, -1, plane.Normal);

            foreach (DoubleVector3D n in new[] { new DoubleVector3D(0.6, 0.8, 0), new DoubleVector3D(0, 0.6, 0.8), new DoubleVector3D(0, 0, 1) })
            {
                // One of the normals lies along an axis, so getVectorInPlane must cope with that
                // case too.
                DoubleVector3D inPlane = new ReferencePlane(n, 1).getVectorInPlane();
                Assert.Equal(1, inPlane.Length(), 9);
                Assert.Equal(0, inPlane.Dot(n), 9);
            }

            ReferencePlane shifted = new ReferencePlane(new DoubleVector3D(0, 0, 1), new DoublePoint3D(5, 5, 2));
            // The plane moves along its normal: its distance goes from 2 to 3 and its point rises
            // by one in z.
            shifted.shiftPlane(1);
            Assert.Equal(3, shifted.DistanceToOrigin, 9);
            Check.Point(5, 5, 3, shifted.PlanePoint);
        }
    }
}
