/*
 * Accumulates weighted sums of vectors and turns them on demand into a sample covariance matrix
 * and its eigen decomposition. Add and AddWeighted grow sumW, sum1 and the upper triangle of sum2;
 * CalcMat builds the full symmetric mat from these sums, and CalcEigen passes mat to NRCjacobi and
 * caches the result in jacobi. The calculated flag and jacobi act as a lazy cache that the getters
 * rebuild only when stale, so once results have been read, refresh, update or recalculate must be
 * called after adding more vectors.
 */
using System;
using Geometry;


namespace MathUtil
{
	/// <summary>
	/// Description of CovarianceMatrix.
	/// </summary>
	public class CovarianceMatrix
	{
		
		public CovarianceMatrix ()
			{}
		
		public CovarianceMatrix (int size)
		{
			this.size = size;
			this.sum1 = new double[size];
			this.sum2 = new double[size,size];
		}
		
		/// <summary>
		/// Only entries on and above the diagonal are copied, so the lower triangle of mat stays
		/// zero; calculated is set so that the sums are never consulted.
		/// </summary>
		public CovarianceMatrix (double[,] m)
		{
			mat = new double[m.GetLength(0),m.GetLength(1)];
			for (int i=0; i<m.GetLength(0); i++)
				for (int j=i; j<m.GetLength(1); j++)
					mat[i,j] = m[i,j];
			calculated = true;
			jacobi = null;
		}
		
		/// <summary>
		/// Each vector counts with weight 1; vec needs at least size entries, and only pairs with j
		/// &gt;= i are summed into sum2.
		/// </summary>
		public void Add (double[] vec)
		{
			this.sumW++;
			for (int i=0; i<size; i++)
			{
				this.sum1[i] += vec[i];
				for (int j=i; j<size; j++)
					this.sum2[i,j] += vec[i]*vec[j];
			}
		}
		
		public void AddWeighted (double[] vec,double w)
		{
			this.sumW+=w;
			for (int i=0; i<size; i++)
			{
				this.sum1[i] += w*vec[i];
				for (int j=i; j<size; j++)
					this.sum2[i,j] += w*vec[i]*vec[j];
			}
		}
		
		public void refresh()
			//if you did not finish with adding all points call this function before
			//using this object via GetEigenvals etc.
		{
			this.recalculate();
		}
		
		public void update()
			//if you did not finish with adding all points call this function before
			//using this object via GetEigenvals etc.
		{
			this.recalculate();
		}
		
	
		public void recalculate()
			{
				this.calculated=false;
				this.jacobi=null;
			}
		
		public void CalcMat()
			{
				accumVar = null;
				mat = new double[size,size];
				for (int i=0; i<size; i++)
				{
					for (int j=i; j<size; j++)
					{
						// Sample covariance with the weight total as count, divided by sumW - 1,
						// and mirrored into the lower triangle. Example for size 1 with entries 0
						// and 2: (4 - 2*2/2)/(2 - 1) = 2. A weight total of 1 makes the divisor
						// zero.
						mat[i,j] = mat[j,i] = (this.sum2[i,j] - this.sum1[i]*this.sum1[j]/sumW)/(sumW-1.0);
					}
				}
				this.calculated = true;
			}
		
		/// <summary>
		/// Left-multiplies mat by I - v v^T. mat must already exist, for example through GetMat,
		/// and calculated must be true, otherwise the next CalcEigen rebuilds mat from the sums and
		/// drops the projection. v is normalized in place.
		/// </summary>
		public void projectOutVectorFromMat(Geometry.DoubleVector3D v)
			//intended only for CovarianceMatrix3x3
		{
			
			if(this.mat.GetLength(0)!=3 || this.mat.GetLength(1)!=3){
				return;
			}
			
			v.Normalize();
			double[,] m=new double[3,3];
			
			m[0,0]=1.0-v.x*v.x;
			m[1,1]=1.0-v.y*v.y;
			m[2,2]=1.0-v.z*v.z;
			
			m[0,1]=-v.x*v.y;
			m[0,2]=-v.x*v.z;
			m[1,2]=-v.y*v.z;

			m[1,0]=m[0,1];
			m[2,0]=m[0,2];
			m[2,1]=m[1,2];
			
			double [,] matPrime=new double [3,3];
			
			for(int i=0;i<3;i++){
				for(int j=0;j<3;j++){
					for(int k=0;k<3;k++){
						matPrime[i,j]=matPrime[i,j]+m[i,k]*this.mat[k,j];
					}
				}
			}
			
			// The eigen results of the old matrix no longer apply.
			this.mat=matPrime;
			this.jacobi=null;
			
		}
		
		public void CalcAccumulatedVariance()
			{
				if (accumVar != null)
					return;
				this.CalcEigen();
				accumVar = new double[size];
				double sum=0;
				double[] eVals=this.jacobi.getEigenvalues();
				// Example: eigenvalues 4, 1, 0 give running sums 4, 5, 5 and, with a total of 5,
				// the results 1, 0, 0, which are the square roots of the variance not yet covered.
				for (int i=0; i<size; accumVar[i]=eVals[i], sum+=eVals[i], i++);
				for (int i=1; i<size; i++)	this.accumVar[i] += this.accumVar[i-1];
				for (int i=0; i<size; i++)	this.accumVar[i] = Math.Sqrt(sum - this.accumVar[i]);
			}
		
		protected void CalcEigen()
			{
				if (!calculated)  CalcMat();
				if (jacobi == null)  jacobi = new NRCjacobi(mat);
			}
		
		public double[][] GetEigenVectorsAsDoubleArray()
			{
				this.CalcEigen();
				return jacobi.getEigenvectors();				
			}
		
		public Geometry.DoubleVector3D[] GetEigenVectors ()
			{
				double[][] eV = this.GetEigenVectorsAsDoubleArray();
				Geometry.DoubleVector3D[] dV = new Geometry.DoubleVector3D[3];
				dV[0] = new Geometry.DoubleVector3D(eV[0][0], eV[0][1], eV[0][2]);
				dV[1] = new Geometry.DoubleVector3D(eV[1][0], eV[1][1], eV[1][2]);
				dV[2] = new Geometry.DoubleVector3D(eV[2][0], eV[2][1], eV[2][2]);
				return dV;
				
				
			}
		
		public double[,] GetMat()
			{
				if (!this.calculated) 
					CalcMat();
				return this.mat;
			}
		
		public double[] GetEigenvals ()
			{
				this.CalcEigen();
				return this.jacobi.getEigenvalues();
			}
		
		public double[] RecalculateEigenvals() {
			this.calculated=false;
			this.jacobi=null;
			this.CalcEigen();
			return this.jacobi.getEigenvalues();
		}
		
		public double[] GetEigenvalsSqrt ()
			{
				this.CalcEigen();
				return this.jacobi.getEigenvaluesSqrt();
			}
		
		public double[] GetMean()
			{
				double[] mean=new double[this.sum1.Length];
				for (int i=0; i<this.sum1.Length; mean[i]=this.sum1[i]/this.sumW, i++); 
				return mean;
			}
		
		public string toString()
			{
				this.CalcEigen();
				string res="CovarianceMatrix\n";
				res+= jacobi.toString();
				return res;
			}
		public double GetNrEntries ()
			{
				return this.sumW;
			}
		
		private int size;
		private double sumW;
		private double[] sum1;
		private double[,] sum2;
		private double[,] mat;
		private double[] accumVar;
		
		private NRCjacobi jacobi;
		private bool calculated;
	}
}
