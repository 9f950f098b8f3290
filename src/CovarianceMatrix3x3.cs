/*
 * Adapts the covariance accumulator to 3D points by packing x, y and z into three-entry arrays for
 * the base Add and AddWeighted, and wraps the mean and eigenvalue arrays as DoubleVector3D.
 */
using System.Collections.Generic;
using Geometry;

namespace MathUtil
{
	public class CovarianceMatrix3x3 : CovarianceMatrix
	{
		public CovarianceMatrix3x3 (): base(3)
			{}

		public CovarianceMatrix3x3 (double[,] m): base (m)
			{}

		public void AddAll (List<DoublePoint3D> pList)
			{
				foreach (DoublePoint3D p in pList)
				{
					Add (p);
				}
			}

		public void Add (DoublePoint3D p)
			{
				Add (p.x, p.y, p.z);
			}
			
		public void AddWeighted (DoublePoint3D p, double w)
			{
				AddWeighted (p.x, p.y, p.z,w);
			}

		public void Add (double x, double y, double z)
			{
				double[] v = new double[3];
				v[0] = x;
				v[1] = y;
				v[2] = z;
				base.Add (v);
			}
		
		public void AddWeighted (double x, double y, double z,double w)
			{
				double[] v = new double[3];
				v[0] = x;
				v[1] = y;
				v[2] = z;
				base.AddWeighted (v,w);
			}		

		public DoubleVector3D GetMeanVector()
			{
				// The mean divides sum1 by the weight total, so at least one point must have been
				// added.
				return new DoubleVector3D(this.GetMean());
			}
		
		public DoubleVector3D GetEigenValueVector ()
			{
				return new DoubleVector3D (this.GetEigenvals());
			}

		public DoubleVector3D GetEigenValueSqrtVector ()
			{
				return new DoubleVector3D (this.GetEigenvalsSqrt());
			}
	}
}
