/*
 * Tests BSpline on a half circle, collinear points, plane points and plain value lists. Each test
 * builds a spline from its inputs and a sample step, then reads sample lists where index i lies at
 * parameter i times the step, so each vertex maps to a fixed index. The last test expects a
 * printed prompt and a singular matrix for an unknown parametrisation code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Geometry;
using Xunit;

namespace MathUtil.Tests
{
    public class BSplineTests
    {
        // Thirteen points of a half circle of radius 2, equally spaced, so that equidistant
        // parameters put vertex i at i/12.
        static List<DoublePoint3D> HalfCircle()
        {
            List<DoublePoint3D> points = new List<DoublePoint3D>();
            for (int i = 0; i <= 12; i++)
            {
                points.Add(new DoublePoint3D(2 * Math.Cos(i * Math.PI / 12), 2 * Math.Sin(i * Math.PI / 12), 1));
            }
            return points;
        }

        [Fact]
        public void SplineThrough3DPointsInterpolatesAndMeasuresTheCircle()
        {
            List<DoublePoint3D> vertices = HalfCircle();
            // Step 1/120 gives 121 samples at parameters 0 to 1 inclusive, so vertex i, at i/12,
            // is sample 10i.
            BSpline spline = new BSpline(4, vertices, 1.0 / 120, true, BSpline.INTERPOLATION_TYPE_Equidistant);

            List<DoublePoint3D> samples = spline.getSplinePointList();
            Assert.Equal(121, samples.Count);
            for (int i = 0; i <= 12; i++)
            {
                Check.Point(vertices[i].x, vertices[i].y, vertices[i].z, samples[10 * i]);
            }

            List<float> curvature = spline.getSplineCurvature();
            // A circle of radius 2 has curvature 1/2; only samples 20 to 100, parameters 1/6 to
            // 5/6, are checked, which leaves the ends out.
            for (int k = 20; k <= 100; k++)
            {
                Assert.InRange(curvature[k], 0.49, 0.51);
            }
            // Half the circumference of radius 2 is 2π, compared to two decimal places.
            Assert.Equal(2 * Math.PI, spline.calculateSplineLength(), 2);

            // Parameter 10.25/120 lies a quarter of the way from sample 10 to sample 11, so the
            // expected point weights them 0.75 and 0.25.
            DoublePoint3D between = spline.getPointOnSplineByLinearInterpolation(10.25 / 120);
            Check.Point(0.75 * samples[10].x + 0.25 * samples[11].x, 0.75 * samples[10].y + 0.25 * samples[11].y, 1, between);
            // Parameter 1 gives the last vertex, at angle π on the circle.
            Check.Point(-2, 0, 1, spline.getPointOnSplineByLinearInterpolation(1));

            List<DoublePoint3D> deBoor = spline.getDeBoorPointList();
            // One de Boor point per vertex, and the end points coincide with the end vertices.
            Assert.Equal(13, deBoor.Count);
            Check.Point(2, 0, 1, deBoor[0]);
            Check.Point(-2, 0, 1, deBoor[12]);
        }

        [Fact]
        public void DerivativesOfEvenlySpacedCollinearPointsAreConstant()
        {
            List<DoublePoint3D> vertices = new List<DoublePoint3D>();
            for (int i = 0; i < 5; i++)
            {
                vertices.Add(new DoublePoint3D(i, 2 * i, 3));
            }
            // Equal spacing gives centripetal parameters 0, 1/4, ..., 1, so the curve is (4t, 8t,
            // 3), with first derivative (4, 8, 0) and second derivative zero, checked to six
            // places.
            BSpline spline = new BSpline(4, vertices, 0.1, true, BSpline.INTERPOLATION_TYPE_Centripetal);

            foreach (DoubleVector3D d in spline.getSplineDerivative())
            {
                Check.Point(4, 8, 0, d, 6);
            }
            foreach (DoubleVector3D d in spline.getSplineSecondDerivative())
            {
                Check.Point(0, 0, 0, d, 6);
            }
        }

        [Fact]
        public void SplineThrough2DPointsUsesChordalParameters()
        {
            // Chordal parameters 0, 1/6, 1/2, 1 make x linear in t: x = 6t.
            List<DoublePoint2D> vertices = new List<DoublePoint2D> {
                new DoublePoint2D(0, 5), new DoublePoint2D(1, 5), new DoublePoint2D(3, 5), new DoublePoint2D(6, 5) };
            BSpline spline = new BSpline(4, vertices, 0.01, false, BSpline.INTERPOLATION_TYPE_Chordal);

            List<DoublePoint2D> samples = spline.getSpline2DPointList();
            // Step 0.01 gives 101 samples; sample 25 is t = 0.25, so x = 6 · 0.25 = 1.5, and the
            // straight run from x = 0 to 6 has length 6.
            Assert.Equal(101, samples.Count);
            Assert.Equal(1.5, samples[25].x, 9);
            Assert.Equal(5, samples[25].y, 9);
            Assert.Equal(6, spline.calculateSplineLength2D(), 9);
        }

        [Fact]
        public void OneDimensionalSplinePassesThroughItsValues()
        {
            List<double> values = new List<double> { 1, 3, 2, 5, 4 };
            // Five equidistant values sit at parameters 0, 1/4, ..., 1, which are samples 0, 25,
            // 50, 75 and 100.
            List<double> fromValues = new BSpline(4, values, 0.01, BSpline.INTERPOLATION_TYPE_Equidistant).getOneDimensionalSpline();
            Assert.Equal(101, fromValues.Count);
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(values[i], fromValues[25 * i], 9);
            }

            // The vertices, at x = 0, 1, 3 and 4, give the chordal parameters 0, 1/4, 3/4 and 1.
            List<DoublePoint3D> vertices = new List<DoublePoint3D> {
                new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0), new DoublePoint3D(3, 0, 0), new DoublePoint3D(4, 0, 0) };
            // The values take the vertices' chordal parameters, so they appear at samples 0, 25,
            // 75 and 100.
            List<double> fromVertices = new BSpline(4, new List<double> { 10, 20, 0, 5 }, vertices, 0.01, BSpline.INTERPOLATION_TYPE_Chordal).getOneDimensionalSpline();
            Assert.Equal(10, fromVertices[0], 9);
            Assert.Equal(20, fromVertices[25], 9);
            Assert.Equal(0, fromVertices[75], 9);
            Assert.Equal(5, fromVertices[100], 9);
        }

        [Fact]
        public void UnknownParametrisationIsReportedAndCannotBeSolved()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured so the prompt can be read; finally puts the previous
            // writer back even when the assertion fails.
            Console.SetOut(output);
            try
            {
                Assert.Throws<MatrixSingularException>(() => new BSpline(4, new List<double> { 1, 3, 2, 5 }, 0.01, 0));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Choose Parametrisation", output.ToString());
        }
    }
}
