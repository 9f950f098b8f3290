/*
 * Checks the thin plate spline classes on landmark sets with known answers. ThinPlateSpline fits
 * heights over 2D positions, optionally in a local frame, and must pass through its anchors and
 * reproduce a plane. ThinPlateSpline3D does the same for scalar values over 3D points.
 * TransformationFieldTPS warps source landmarks onto targets with a chosen kernel; mismatched
 * landmark or regularisation counts must throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using MathUtil.Transformation;
using Xunit;

namespace MathUtil.Tests
{
    public class ThinPlateSplineTests
    {
        /// <summary>
        /// Six corner points, not all in one plane, which fully fixes an affine part in 3D. The
        /// target arrays are paired with it by index.
        /// </summary>
        static readonly DoublePoint3D[] Cube = {
            new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0), new DoublePoint3D(0, 1, 0),
            new DoublePoint3D(0, 0, 1), new DoublePoint3D(1, 1, 1), new DoublePoint3D(1, 0, 1) };

        [Fact]
        public void SplinePassesThroughItsAnchors()
        {
            List<DoublePoint3D> anchors = new List<DoublePoint3D> {
                new DoublePoint3D(0, 0, 1), new DoublePoint3D(1, 0, 2), new DoublePoint3D(0, 1, 0),
                new DoublePoint3D(1, 1, 3), new DoublePoint3D(0.5, 0.5, 5) };
            ThinPlateSpline spline = new ThinPlateSpline(anchors);
            Assert.True(spline.valid);
            foreach (DoublePoint3D a in anchors)
            {
                // Interpolation must be exact at every anchor, to nine places.
                Assert.Equal(a.z, spline.InterpolateHeight(new DoublePoint2D(a.x, a.y)), 9);
            }
        }

        [Fact]
        public void AnchorsOnAPlaneGiveThatPlane()
        {
            // z = 1 + 2x - y.
            ThinPlateSpline spline = new ThinPlateSpline(new[] {
                new DoublePoint3D(0, 0, 1), new DoublePoint3D(2, 0, 5), new DoublePoint3D(0, 2, -1), new DoublePoint3D(2, 3, 2) });
            DoublePoint2D p = new DoublePoint2D(0.3, 0.7);
            DoubleVector2D delta = new DoubleVector2D { x = 0.01, y = 0.01 };

            // 1 + 0.6 - 0.7 = 0.9. All four anchors lie on the plane, including (2,3), which gives
            // 1 + 4 - 3 = 2.
            Assert.Equal(0.9, spline.InterpolateHeight(p), 9);
            Assert.Equal(0, spline.ApproximateBendingEnergy(p, delta), 6);
            // The gradient (2,-1) gives the upward normal (-2, 1, 1), scaled by 1/√6.
            Check.Point(-2 / Math.Sqrt(6), 1 / Math.Sqrt(6), 1 / Math.Sqrt(6), spline.ApproximateNormalVector(p, delta), 6);
        }

        [Fact]
        public void ProjectedPointTakesItsHeightInTheLocalFrame()
        {
            // Local frame at (1,1,1) with ex = y, ey = z, ez = x; the height is the local x.
            DoublePoint3D origin = new DoublePoint3D(1, 1, 1);
            List<DoublePoint3D> points = new List<DoublePoint3D> {
                new DoublePoint3D(1, 1, 1), new DoublePoint3D(2, 2, 1), new DoublePoint3D(1, 1, 3), new DoublePoint3D(3, 3, 4) };
            ThinPlateSpline spline = new ThinPlateSpline(points, origin, CoordinateSystem.e1, CoordinateSystem.e2, CoordinateSystem.e0);
            // In local coordinates the anchors are (0,0)→0, (1,0)→1, (0,2)→0 and (2,3)→2, so the
            // height equals local x. The query (-7,4,5) lies at local (3,4) with height 3. The
            // result keeps y and z and sets x to 1 + 3 = 4.
            Check.Point(4, 4, 5, spline.InterpolateProjectedPoint(new DoublePoint3D(-7, 4, 5)));
        }

        [Fact]
        public void AnchorsAtOneSpotLeaveTheSplineInvalid()
        {
            ThinPlateSpline spline = new ThinPlateSpline(new[] {
                new DoublePoint3D(0, 0, 1), new DoublePoint3D(0, 0, 2), new DoublePoint3D(1, 0, 0), new DoublePoint3D(0, 1, 0) });
            // Two anchors share the position (0,0) with heights 1 and 2, so no surface can pass
            // through both.
            Assert.False(spline.valid);
        }

        [Fact]
        public void Spline3DReproducesAnchorValuesAndLinearFields()
        {
            double[] values = { 3, -1, 4, 1, -5, 9 };
            ThinPlateSpline3D spline = new ThinPlateSpline3D(Cube.Select((p, i) => new DoublePoint3DwithValue(p, values[i])));
            Assert.True(spline.valid);
            for (int i = 0; i < Cube.Length; i++)
            {
                Assert.Equal(values[i], spline.Interpolate(Cube[i].x, Cube[i].y, Cube[i].z), 9);
            }

            // v = 1 + x + 2y - z.
            ThinPlateSpline3D linear = new ThinPlateSpline3D(Cube.Select(p => new DoublePoint3DwithValue(p, 1 + p.x + 2 * p.y - p.z)));
            // 1 + 0.3 + 0.4 - 0.9 = 0.8, at a point away from every anchor.
            Assert.Equal(0.8, linear.Interpolate(0.3, 0.2, 0.9), 9);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN2D)]
        [InlineData(TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN3D)]
        public void LandmarkWarpMapsEachSourceToItsTarget(int kernel)
        {
            // The map bends x by yz and z by x, so an affine fit alone could not hit each target.
            DoublePoint3D[] target = Cube.Select(p => new DoublePoint3D(p.x + 0.1 * p.y * p.z, p.y, p.z + 0.2 * p.x)).ToArray();
            // 0 stands for the constructor without a kernel type.
            TransformationFieldTPS warp = kernel == 0 ? new TransformationFieldTPS(Cube, target) : new TransformationFieldTPS(Cube, target, kernel);
            for (int i = 0; i < Cube.Length; i++)
            {
                Check.Point(target[i].x, target[i].y, target[i].z, warp.transform(Cube[i]));
            }
        }

        class PureRadialFit : TransformationFieldTPS
        {
            public PureRadialFit(DoublePoint3D[] source, DoublePoint3D[] target) : base(source, target, FUNCTION_TYPE_BOOKSTEIN3D)
            {
                // This runs after the base constructor has run with the Bookstein 3D kernel, so
                // the transform under test uses whatever this call leaves.
                calcCoefficients3D_pureRadial();
            }
        }

        [Fact]
        public void PureRadialFitFindsWeightsThatMeetTheSideConditions()
        {
            // These weights sum to zero against 1, x, y and z of the landmarks, so the fit must find them.
            double[] w = { 2, -1, -1, -1, 1, 0 };
            // Each target x is the sum of the weighted plain distances to the landmarks. The
            // weights sum to zero against 1, x, y and z; for x: -1 + 1 + 0 = 0.
            DoublePoint3D[] target = Cube.Select(p => new DoublePoint3D(Cube.Select((q, j) => w[j] * p.Distance(q)).Sum(), 0, 0)).ToArray();
            PureRadialFit warp = new PureRadialFit(Cube, target);
            for (int i = 0; i < Cube.Length; i++)
            {
                Check.Point(target[i].x, 0, 0, warp.transform(Cube[i]));
            }
        }

        [Fact]
        public void PlanarLandmarksAreWarpedIn2D()
        {
            DoublePoint3D[] source = { new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0), new DoublePoint3D(0, 1, 0), new DoublePoint3D(1, 1, 0) };
            DoublePoint3D[] target = source.Select(p => new DoublePoint3D(p.x + 2, p.y + 3, 0)).ToArray();
            TransformationFieldTPS warp = new TransformationFieldTPS(source, target, TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN2D);
            for (int i = 0; i < source.Length; i++)
            {
                Check.Point(target[i].x, target[i].y, 0, warp.transform(source[i]));
            }
            // The translation by (2,3) also holds between landmarks: (0.5,0.5) goes to (2.5,3.5).
            Check.Point(2.5, 3.5, 0, warp.transform(new DoublePoint3D(0.5, 0.5, 0)));
        }

        [Fact]
        public void MismatchedLandmarksOrRegularisationAreRefused()
        {
            DoublePoint3D[] fewer = Cube.Take(5).ToArray();
            Exception counts = Assert.Throws<Exception>(() => new TransformationFieldTPS(Cube, fewer, TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN3D));
            Assert.Contains("(6) != nr of targetLandmarks (5)", counts.Message);
            // Five regularisation entries for six landmarks are refused as well. Throws<Exception>
            // needs exactly the Exception type, not a subclass.
            Assert.Throws<Exception>(() => new TransformationFieldTPS(Cube, Cube, TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN3D, new double[5]));
        }
    }
}
