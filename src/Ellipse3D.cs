/*
 * Describes an ellipse in 3D by its center, two axis vectors and their scales a and b, and samples
 * it into a Contour. The axis vectors are used as given, so their lengths also scale the points,
 * and calcNormal is perpendicular to the plane of the two vectors.
 */
using System;
using Geometry;

namespace MathUtil
{
	/// <summary>
	/// Description of Ellipse3D.
	/// </summary>
	public class Ellipse3D
	{
		public double a;
		public double b;
		public DoubleVector3D xAxis;
		public DoubleVector3D yAxis;
		public DoublePoint3D origin;
		
		public Ellipse3D (double a, double b, DoublePoint3D origin, DoubleVector3D xAxis, DoubleVector3D yAxis)
		{
			this.a = a;
			this.b = b;
			this.origin = origin;
			this.xAxis = xAxis;
			this.yAxis = yAxis;
		}
		
		public DoubleVector3D calcNormal ()
			//returns normalized normal vector
		{
			DoubleVector3D nVec=new DoubleVector3D();
			nVec.Cross(this.xAxis,this.yAxis);
			nVec.Normalize();
			return (nVec);
		}
		
		public Contour getEllipseAsContour(int numberOfPointsPerContour)
		{
			//reversedOrder==false
			return (this.getEllipseAsContour(numberOfPointsPerContour,false));
		}
		
		public Contour getEllipseAsContour(int numberOfPointsPerContour,bool reverseOrder)
		{
			Contour contour=new Contour();
			
			double orderCorr=1.0;
			
			if(reverseOrder)
			{
				orderCorr=-1.0;
			}
			
			double angle=0.0;
			//loop
			for(int i=0;i<numberOfPointsPerContour;i++)
			{
				DoublePoint3D p=new DoublePoint3D(this.origin);
				double cos=Math.Cos(angle);
				double sin=Math.Sin(angle);
				p.x+=this.a*this.xAxis.x*cos+this.b*this.yAxis.x*sin;
				p.y+=this.a*this.xAxis.y*cos+this.b*this.yAxis.y*sin;
				p.z+=this.a*this.xAxis.z*cos+this.b*this.yAxis.z*sin;
				
				contour.addPoint(p);
				
				// Steps are equal at 2π/n. For n=4 the points are origin + a·x, + b·y, - a·x, -
				// b·y in that order. reverseOrder walks the other way from the same first point.
				// An n of zero or less gives an empty contour.
				angle+=orderCorr*2*Math.PI/numberOfPointsPerContour;
			}
			//loop end
			
			return (contour);
		}
		
		public double getArea()
		{
			return (Math.PI*this.a*this.b);
		}
	}
}
