/*
 * Tests CoordinateSystem frames: building from a z axis, picking a perpendicular unit vector,
 * transforms to and from world coordinates, and the singular case.
 */
using System;
using Geometry;
using MathUtil;
using Xunit;

namespace MathUtil.Tests
{
    public class CoordinateSystemTests
    {
        /// <summary>
        /// Checks that x and y are unit length, that x is perpendicular to z, and that x cross y
        /// reproduces z, which makes the frame right-handed.
        /// </summary>
        static void AssertOrthonormalRightHanded(CoordinateSystem cs)
        {
            Assert.Equal(1, cs.XAxis.Length(), 9);
            Assert.Equal(1, cs.YAxis.Length(), 9);
            Assert.Equal(0, cs.XAxis.Dot(cs.ZAxis), 9);
            DoubleVector3D xCrossY = new DoubleVector3D();
            xCrossY.Cross(cs.XAxis, cs.YAxis);
            Check.Point(cs.ZAxis.x, cs.ZAxis.y, cs.ZAxis.z, xCrossY);
        }

        [Fact]
        public void FrameFromZAxisIsOrthonormalAndRightHanded()
        {
            DoubleVector3D vz = new DoubleVector3D(1, 2, 2);
            CoordinateSystem cs = new CoordinateSystem(vz);
            // (1, 2, 2) has length 3, so the axis is (1/3, 2/3, 2/3), while the argument itself
            // stays unchanged.
            Check.Point(1.0 / 3, 2.0 / 3, 2.0 / 3, cs.ZAxis);
            Check.Point(1, 2, 2, vz);
            AssertOrthonormalRightHanded(cs);

            // With a reference frame, x is the reference x axis with its z part removed.
            CoordinateSystem reference = new CoordinateSystem(new DoubleVector3D(1, 1, 0), CoordinateSystem.e1, CoordinateSystem.e2, new DoublePoint3D());
            cs.initByZAxis(new DoubleVector3D(0, 0.6, 0.8), reference);
            // z · (1, 1, 0) = 0.6, and (1, 1, 0) − 0.6 · (0, 0.6, 0.8) = (1, 0.64, −0.48), with
            // length √1.64.
            Check.Point(1 / Math.Sqrt(1.64), 0.64 / Math.Sqrt(1.64), -0.48 / Math.Sqrt(1.64), cs.XAxis);
            AssertOrthonormalRightHanded(cs);
        }

        [Fact]
        public void NormalVectorComesFromTheAxisLeastParallelToTheInput()
        {
            // With the x and y components both zero, x is the expected result.
            Check.Point(1, 0, 0, CoordinateSystem.getNormalVector(new DoubleVector3D(0, 0, 5)));
            DoubleVector3D input = new DoubleVector3D(0.2, 0.1, 0.9);
            DoubleVector3D normal = CoordinateSystem.getNormalVector(input);
            Assert.Equal(0, normal.Dot(input), 9);
            Assert.Equal(1, normal.Length(), 9);
            // The smallest component of (0.2, 0.1, 0.9) is y, and the result stays close to the y
            // axis.
            Assert.True(normal.y > 0.99);
        }

        [Fact]
        public void TransformsPointsAndVectorsToAndFromWorld()
        {
            CoordinateSystem cs = new CoordinateSystem(new DoubleVector3D(0, 1, 0), new DoubleVector3D(-1, 0, 0), new DoubleVector3D(0, 0, 1), new DoublePoint3D(1, 2, 3));
            DoublePoint3D local = new DoublePoint3D(1, 0, 2);

            // (1, 2, 3) + 1 · (0, 1, 0) + 2 · (0, 0, 1) = (1, 3, 5), and the local point itself is
            // left unchanged.
            Check.Point(1, 3, 5, cs.transformToWorld(local));
            Check.Point(1, 0, 2, local);
            Check.Point(1, 0, 2, cs.transformFromWorld(new DoublePoint3D(1, 3, 5)));
            // Vectors skip the origin: 1 · (0, 1, 0) + 2 · (0, 0, 1) = (0, 1, 2).
            Check.Point(0, 1, 2, cs.transformToWorld(new DoubleVector3D(1, 0, 2)));
            Check.Point(1, 0, 2, cs.transformFromWorld(new DoubleVector3D(0, 1, 2)));
            FloatPoint3D world = cs.transformToWorld(new FloatPoint3D { x = 1, y = 0, z = 2 });
            Assert.Equal(new[] { 1f, 3f, 5f }, new[] { world.x, world.y, world.z });
            // Angle π/2 from x in the frame's xy plane lands on its y axis, (−1, 0, 0).
            Check.Point(-1, 0, 0, cs.getXYPlaneVector(Math.PI / 2), 6);
        }

        [Fact]
        public void DegenerateAxesCannotBeInverted()
        {
            // Repeated x and y axes make the frame singular, so transformFromWorld is expected to
            // throw.
            CoordinateSystem cs = new CoordinateSystem(CoordinateSystem.e0, CoordinateSystem.e0, CoordinateSystem.e2, new DoublePoint3D());
            Assert.Throws<MatrixSingularException>(() => cs.transformFromWorld(new DoublePoint3D()));
        }
    }
}
