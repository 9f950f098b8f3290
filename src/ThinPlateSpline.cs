/*
 * Fits a thin-plate spline height field z = f(x, y) through anchor points and evaluates it.
 * Construction stores the anchors, optionally first moving world points into a local frame
 * (origin, ex, ey, ez). CalculateCoefficients then solves one linear system for a kernel weight
 * per anchor plus three affine terms. InterpolateHeight adds the affine plane to the weighted r²
 * ln r kernels, and the projection, bending-energy and normal helpers build on it. Per-anchor
 * confidence combined with flatness lets the surface depart from anchors instead of passing
 * through them exactly.
 */
using System;
using System.Collections.Generic;


using Geometry;

namespace MathUtil
{
    /// <summary>
    /// Creates a smooth interpolating function over 3D space.
    /// This function is "pinned" through a given set of 3D points. At each of these points it has the exact height of that point.
    /// Between those points the function interpolates. The interpolation is obtained by solving a system of linear equations.
    /// </summary>
    public sealed class ThinPlateSpline
    {
        /// <summary>
        /// Distances at or below this count as the anchor itself, where the kernel is taken as its
        /// limit 0, which also avoids Log(0).
        /// </summary>
        private const double epsilon = 1e-5;


        /// <summary>
        /// Local frame set only by the first constructor; frame coordinates are measured from
        /// origin along ex, ey and ez.
        /// </summary>
        public DoublePoint3D origin;
        public DoubleVector3D ex, ey, ez;

        public ThinPlateSpline(List<DoublePoint3D> points, DoublePoint3D origin, DoubleVector3D ex, DoubleVector3D ey, DoubleVector3D ez, double flatness = 0, double confidence = 1)
        {
            this.origin = origin;
            this.ex = ex;
            this.ey = ey;
            this.ez = ez;
            // Anchors are stored in frame coordinates, so InterpolateHeight expects x and y in
            // that frame, not world coordinates.
            List<DoublePoint3D> pointsT = getTransformedAnchorPoints(points);
            this.anchors = new List<Anchor>();
            foreach (var point in pointsT)
                this.anchors.Add(new Anchor(point, confidence));
            n = this.anchors.Count;
            CalculateCoefficients(flatness);
        }

        /// <summary>
        /// Anchors here are used as given, and origin and the axes stay unset, so
        /// InterpolateProjectedPoint has no frame to work with after this constructor.
        /// </summary>
        public ThinPlateSpline(IEnumerable<Anchor> anchors, double flatness = 0)
        {
            if (anchors == null)
                throw new ArgumentNullException("anchors");
            this.anchors = new List<Anchor>(anchors);
            n = this.anchors.Count;
            CalculateCoefficients(flatness);
        }

        public ThinPlateSpline(IEnumerable<DoublePoint3D> anchors, double flatness = 0, double confidence = 1)
        {
            if (anchors == null)
                throw new ArgumentNullException("anchors");
            this.anchors = new List<Anchor>();
            foreach (var a in anchors)
                this.anchors.Add(new Anchor(a, confidence));
            n = this.anchors.Count;
            CalculateCoefficients(flatness);
        }

        /// <summary>
        /// Builds a pure plane z = d + aX·x + aY·y with no anchors; n = 0 puts the three affine
        /// terms at indices 0 to 2, where InterpolateHeight reads them.
        /// </summary>
        public ThinPlateSpline(double d, double aX, double aY)
        {
            this.n = 0;
            this.anchors = new List<Anchor>();
            this.coefficients = new double[] { d, aX, aY };
            valid = !double.IsNaN(d) && !double.IsNaN(aX) && !double.IsNaN(aY);
        }

        public double InterpolateHeight(DoublePoint2D p)
        {
            return InterpolateHeight(p.x, p.y);
        }

        public double InterpolateHeight(double x, double y)
        {
            // Coefficients hold one kernel weight per anchor followed by the constant, x and y
            // terms, so indices n, n + 1 and n + 2 form the affine plane.
            double sum = coefficients[n] + coefficients[n + 1] * x + coefficients[n + 2] * y;

            for (int i = 0; i < n; i++)
            {
                DoublePoint3D pp = anchors[i].Position;
                double dx = pp.x - x;
                double dy = pp.y - y;
                double dist = Math.Sqrt(dx * dx + dy * dy);

                // U(r) = r² ln r tends to 0 as r → 0, but Math.Log(0) is −∞ and 0 × −∞ is NaN, so
                // a point on an anchor skips that term.
                if (dist > epsilon)
                {
                    sum += coefficients[i] * (dist * dist * Math.Log(dist));
                }
            }

            return sum;
        }

        public DoublePoint3D InterpolateProjectedPoint(DoublePoint3D pMM)
        {
            // Takes the offset's ex and ey components as plane coordinates and drops its ez
            // component. The spline height replaces that component before the point is mapped back
            // to world space.
            DoubleVector3D pMM2 = pMM - origin;
            DoublePoint3D pCoord = new DoublePoint3D(pMM2 * ex, pMM2 * ey, 0);

            pCoord.z = InterpolateHeight(pCoord.x, pCoord.y);

            DoublePoint3D res = origin + pCoord.x * ex + pCoord.y * ey + pCoord.z * ez;

            return res;
        }
        
        public List<DoublePoint3D> getTransformedAnchorPoints(List<DoublePoint3D> points)
        {
            List<DoublePoint3D> v = new List<DoublePoint3D>();
            foreach (var p in points)
            {
                var pAlign = p - origin;
                // Each local coordinate is the offset from origin combined with one axis through
                // the scalar `*`.
                var pAlignLocal = new DoublePoint3D(pAlign * ex, pAlign * ey, pAlign * ez);
                v.Add(pAlignLocal);
            }
            return v;
        }


        public double ApproximateBendingEnergy(DoublePoint2D p, DoubleVector2D delta)
        {
            return ApproximateBendingEnergy(p.x, p.y, delta.x, delta.y);
        }

        public double ApproximateBendingEnergy(double x, double y, double deltaX, double deltaY)
        {
            double z = InterpolateHeight(x, y);

            // Each second difference spans 2*delta, so it divides by (2*delta)², and the mixed term
            // by (2*deltaX)(2*deltaY). For z = x², (4d² + 4d²)/(4d²) = 2, and the result is the
            // squared-curvature sum.
            double dZdxdx = (InterpolateHeight(x - 2 * deltaX, y) + InterpolateHeight(x + 2 * deltaX, y) - 2 * z) / (4 * deltaX * deltaX);
            double dZdydy = (InterpolateHeight(x, y - 2 * deltaY) + InterpolateHeight(x, y + 2 * deltaY) - 2 * z) / (4 * deltaY * deltaY);
            double dZdxdy = (InterpolateHeight(x - deltaX, y - deltaY) + InterpolateHeight(x + deltaX, y + deltaY) - InterpolateHeight(x + deltaX, y - deltaY) - InterpolateHeight(x - deltaX, y + deltaY)) / (4 * deltaX * deltaY);

            // Sum of squared second derivatives fxx² + 2fxy² + fyy², the integrand of thin-plate
            // bending energy; it takes nine height evaluations.
            return dZdxdx * dZdxdx + 2 * dZdxdy * dZdxdy + dZdydy * dZdydy;
        }

        public DoubleVector3D ApproximateNormalVector(DoublePoint2D p, DoubleVector2D delta)
        {
            return ApproximateNormalVector(p.x, p.y, delta.x, delta.y);
        }
        
        public DoubleVector3D ApproximateNormalVector(double x, double y, double deltaX, double deltaY)
        {
            // Central differences over ±delta give the slopes; the surface z = f(x, y) has normal
            // (−fx, −fy, 1), which is normalized here and points toward +z in the local frame.
            double dZdx = (InterpolateHeight(x + deltaX, y) - InterpolateHeight(x - deltaX, y)) / (2 * deltaX);
            double dZdy = (InterpolateHeight(x, y + deltaY) - InterpolateHeight(x, y - deltaY)) / (2 * deltaY);

            return new DoubleVector3D(-dZdx, -dZdy, 1).Normalized();
        }

        /// <summary>
        /// Confidence 1 makes the anchor an exact interpolation point; lower values, together with
        /// a positive flatness, let the fit pass off the anchor.
        /// </summary>
        public struct Anchor
        {
            public Anchor(DoublePoint3D position, double confidence)
            {
                this.Position = position;
                this.Confidence = confidence;
            }

            public DoublePoint3D Position;
            public double Confidence;
        }

        public IEnumerable<Anchor> Anchors { get { return anchors; } }

        /// <summary>
        /// False when any solved coefficient is NaN; InterpolateHeight does not check it.
        /// </summary>
        public bool valid { get; private set; }

        private int n;
        private List<Anchor> anchors;
        private double[] coefficients;

        private void CalculateCoefficients(double flatness)
        {
            // Solves [K P; Pᵀ 0][w; a] = [z; 0]. Rows 0..n−1 make the spline meet each anchor
            // height. Rows n..n+2 force the weights to sum to zero and to have zero first moments
            // in x and y, which keeps any affine trend out of the kernel part. The lower-right 3×3
            // block and rows n..n+2 of rhs are never set.
            Matrix m = new Matrix(n + 3, n + 3);
            Matrix rhs = new Matrix(n + 3, 1);

            for (int i = 0; i < n; i++)
            {
                DoublePoint3D p = anchors[i].Position;

                m.set(i, n, 1);
                m.set(i, n + 1, p.x);
                m.set(i, n + 2, p.y);

                m.set(n, i, 1);
                m.set(n + 1, i, p.x);
                m.set(n + 2, i, p.y);

                rhs.set(i, 0, p.z);

                for (int j = 0; j < n; j++)
                {
                    // The diagonal is skipped because dist is 0 there; two distinct anchors with
                    // identical x and y still reach Log(0) and put NaN into the matrix.
                    if (i != j)
                    {
                        DoublePoint3D pp = anchors[j].Position;
                        double dx = p.x - pp.x;
                        double dy = p.y - pp.y;
                        double dist = Math.Sqrt(dx * dx + dy * dy);

                        m.set(i, j, dist * dist * Math.Log(dist));
                    }
                }

                // Diagonal term flatness × (1 − confidence). Example: flatness 2 and confidence
                // 0.75 give 0.5, which turns that anchor's row into a smoothing term. With
                // confidence 1 or flatness 0 the term is 0 and the anchor is met exactly.
                m.set(i, i, flatness * (1 - anchors[i].Confidence));
            }

            double[][] X = m.solve(rhs).getArray();
            this.coefficients = new double[n + 3];
            for (int i = 0; i < n + 3; i++)
            {
                this.coefficients[i] = X[i][0];
            }
            // TestForNaN returns true only when no coefficient is NaN; infinities pass.
            valid = TestForNaN(this.coefficients);
        }

        private static bool TestForNaN(double[] coefficients)
        {
            foreach (double value in coefficients)
            {
                if (double.IsNaN(value))
                    return false;
            }
            return true;
        }
    }
}
