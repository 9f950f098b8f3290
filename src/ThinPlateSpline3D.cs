/*
 * Fits a scalar field v = f(x, y, z) through 3D anchors that each carry a value, following the 2D
 * ThinPlateSpline scheme with a fourth affine term for z. CalculateCoefficients solves an (n +
 * 4)-sized linear system for one kernel weight per anchor plus the affine part. Interpolate adds
 * the affine part to the weighted r² ln r kernels of 3D distances.
 */
using System;
using System.Collections.Generic;

using Geometry;

namespace MathUtil
{
    public sealed class ThinPlateSpline3D
    {
        private const double epsilon = 1e-5;

        public ThinPlateSpline3D(IEnumerable<Anchor3D> anchors, double flatness = 0)
        {
            if (anchors == null)
                throw new ArgumentNullException("anchors");
            this.anchors = new List<Anchor3D>(anchors);
            n = this.anchors.Count;
            CalculateCoefficients(flatness);
        }

        /// <summary>
        /// Each point carries its own value, and all anchors get the same confidence.
        /// </summary>
        public ThinPlateSpline3D(IEnumerable<DoublePoint3DwithValue> anchors, double flatness = 0, double confidence = 1)
        {
            if (anchors == null)
                throw new ArgumentNullException("anchors");
            this.anchors = new List<Anchor3D>();
            foreach (var a in anchors)
                this.anchors.Add(new Anchor3D(a, confidence));
            n = this.anchors.Count;
            CalculateCoefficients(flatness);
        }
        
        public struct Anchor3D
        {
            public Anchor3D(DoublePoint3D position, double val, double confidence)
            {
                this.posWithVal = new DoublePoint3DwithValue(position, val);
                this.confidence = confidence;
            }

            public Anchor3D(DoublePoint3DwithValue valuedPosition, double confidence)
            {
                this.posWithVal = valuedPosition;
                this.confidence = confidence;
            }

            public DoublePoint3DwithValue posWithVal;
            public double confidence;
        }

        public IEnumerable<Anchor3D> Anchors { get { return anchors; } }

        public bool valid { get; private set; }

	    private int n;
        private List<Anchor3D> anchors;
	    private double[] coefficients;
	
	    private void CalculateCoefficients(double flatness)
	    {
		    // Same block system as the 2D spline with an extra column and row for z, so the
		    // weights also have zero first moment in z; the coefficients end with the constant, x,
		    // y and z terms.
		    Matrix m = new Matrix(n + 4, n + 4);
		    Matrix rhs = new Matrix( n + 4, 1);
		
		    for(int i=0; i<n; i++)
		    {
			    DoublePoint3D p = anchors[i].posWithVal.p;
                    double val = anchors[i].posWithVal.v;

			    m.set(i, n, 1);
			    m.set(i, n+1, p.x);
			    m.set(i, n+2, p.y);
                    m.set(i, n + 3, p.z);
			
			    m.set(n, i, 1);
			    m.set(n+1, i, p.x);
			    m.set(n+2, i, p.y);
			    m.set(n+3, i, p.z);
			
			    // The target is the anchor's carried value, not a coordinate.
			    rhs.set(i, 0, val);
			
			    for(int j=0; j<n;j++)
			    {
				    if(i != j)
				    {
					    DoublePoint3D pp = anchors[j].posWithVal.p;
					    double dx = p.x - pp.x;
					    double dy = p.y - pp.y;
                        double dz = p.z - pp.z;
					    // Distances are full 3D; two distinct anchors at the same position give
					    // Log(0) and a NaN entry.
					    double dist = Math.Sqrt(dx*dx + dy*dy + dz*dz);

					    m.set(i, j, dist * dist * Math.Log(dist));    
				    }
			    }
			
			    // Same flatness × (1 − confidence) diagonal as the 2D spline; confidence 1
			    // interpolates exactly.
			    m.set(i, i, flatness * (1-anchors[i].confidence));
		    }
		
	
		    double[][] X = m.solve(rhs).getArray();
            this.coefficients = new double[n + 4];
		    for(int i=0;i< n+ 4;i++)
		    {
                this.coefficients[i] = X[i][0];
		    }
            // True only when no coefficient is NaN.
            valid = TestForNaN(this.coefficients);
	    }

        public double Interpolate(double x, double y, double z)
        {
			// Affine part, read from indices n to n + 3.
			double sum = coefficients[n] + coefficients[n+1]*x + coefficients[n+2]*y + coefficients[n + 3] * z;
			
			for(int i=0; i<n; i++)
			{
				DoublePoint3D pp = anchors[i].posWithVal.p;
				double dx = pp.x - x;
				double dy = pp.y - y;
                double dz = pp.z - z;
				double dist = Math.Sqrt(dx*dx + dy*dy + dz * dz);
				
				// Skips the kernel within epsilon of an anchor, where its limit is 0 and Log would
				// reach −∞.
				if(dist > epsilon)
				{
					sum += coefficients[i]*(dist*dist*Math.Log(dist));
				}
			}
			
			return sum;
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
