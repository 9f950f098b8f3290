using System;
using System.Collections.Generic;
using Geometry;
using MathUtil;
using MathUtil.Transformation;

// A cubic B-spline through five points of a quarter circle of radius 2.
List<DoublePoint3D> arc = new List<DoublePoint3D>();
for (int i = 0; i <= 4; i++)
{
    double phi = i * Math.PI / 8;
    arc.Add(new DoublePoint3D(2 * Math.Cos(phi), 2 * Math.Sin(phi), 0));
}
BSpline spline = new BSpline(4, arc, 0.01, false, BSpline.INTERPOLATION_TYPE_Chordal);
Console.WriteLine("B-spline length: " + spline.calculateSplineLength() + " (arc: " + Math.PI + ")");

// The eigenvalues of the covariance matrix of four points in the plane z = 1.
CovarianceMatrix3x3 covariance = new CovarianceMatrix3x3();
covariance.AddAll(new List<DoublePoint3D> {
    new DoublePoint3D(2, 2, 1), new DoublePoint3D(-2, -2, 1), new DoublePoint3D(1, -1, 1), new DoublePoint3D(-1, 1, 1) });
Console.WriteLine("Covariance eigenvalues: " + string.Join(", ", covariance.GetEigenvals()));

// A landmark warp that lifts the corner (1,1,1) of the unit cube by 0.5 and keeps the others.
DoublePoint3D[] source = {
    new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0), new DoublePoint3D(0, 1, 0),
    new DoublePoint3D(0, 0, 1), new DoublePoint3D(1, 1, 1) };
DoublePoint3D[] target = {
    new DoublePoint3D(0, 0, 0), new DoublePoint3D(1, 0, 0), new DoublePoint3D(0, 1, 0),
    new DoublePoint3D(0, 0, 1), new DoublePoint3D(1, 1, 1.5) };
TransformationFieldTPS warp = new TransformationFieldTPS(source, target, TransformationFieldTPS.FUNCTION_TYPE_BOOKSTEIN3D);
DoublePoint3D moved = warp.transform(new DoublePoint3D(0.5, 0.5, 0.5));
Console.WriteLine("Warped (0.5, 0.5, 0.5): (" + moved.x + ", " + moved.y + ", " + moved.z + ")");
