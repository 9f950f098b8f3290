/*
 * Models an ellipse in the xy-plane by semi-axes a and b, the rotation angle of the a-axis against
 * the x-axis, and a center; z is ignored throughout.
 */
using System;
using Geometry;

namespace MathUtil
{
	/// <summary>
	/// Description of Ellipse.
	/// </summary>
	public class Ellipse
	{
		public double a;
		public double b;
		public double angle;
		public DoublePoint3D origin;
		
		public Ellipse(double[] par,DoublePoint3D origin)
		{
			this.a=par[0];
			this.b=par[1];
			this.angle=par[2];
			this.origin=origin;
		}
		
		public Ellipse (double[][] eigenVectors) : this (eigenVectors, new DoublePoint3D())
			{ }
		
		public Ellipse (double[][] eigenVectors, DoublePoint3D origin)
		{
			this.origin=origin;
			DoubleVector3D v1 = new DoubleVector3D (eigenVectors[0][0], eigenVectors[0][1], 0.0);
			DoubleVector3D v2 = new DoubleVector3D (eigenVectors[1][0], eigenVectors[1][1], 0.0);
			this.angle = v2.Angle (new DoubleVector3D (1.0, 0.0, 0.0));
			// The dot product with the y-axis flips the angle for directions below the x-axis, so
			// the row 1 direction sets the a-axis orientation.
			if (v2.Dot (new DoubleVector3D (0.0, 1.0, 0.0)) < 0) this.angle = -this.angle;
			// Each semi-axis is twice the square root of the third entry of its row: row 1 gives
			// a, row 0 gives b.
			this.a = 2 * Math.Sqrt (eigenVectors[1][2]);
			this.b = 2 * Math.Sqrt (eigenVectors[0][2]);
		}
		
		public bool PointInEllipse (DoublePoint3D p)
		{
			double xp = p.x - this.origin.x;
			double yp = p.y - this.origin.y;
			double c = Math.Cos (this.angle);
			double s = Math.Sin (this.angle);
			// Rotates the offset by -angle and tests (u/a)^2 + (v/b)^2 < 1, so boundary points
			// count as outside. Example: a=2, b=1, angle 0, offset (1,0) gives 0.25, so the point
			// is inside.
			double tmp = Math.Pow ((xp*c + yp*s)/this.a, 2) + Math.Pow ((-xp*s + yp*c)/this.b, 2);
			if (tmp < 1) return true;
			else return false;
		}
		
		public double getArea()
		{
			return (Math.PI*this.a*this.b);
		}
	}
}
