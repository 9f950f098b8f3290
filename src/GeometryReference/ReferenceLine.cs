/*
 * Represents a 3D line by a unit direction, a unit normal and a distance, where distance times
 * normal is a point on the line. When the line is built from two points, that point is the foot of
 * the perpendicular from the origin. distanceToLine and getClosestPointOnLine measure from that
 * point.
 */
using System;
using Geometry;

namespace MathUtil.GeometryReference
{
	/// <summary>
	/// Description of ReferenceLine.
	/// </summary>
	public class ReferenceLine
	{
		
		private Geometry.DoubleVector3D direction;
		public Geometry.DoubleVector3D Direction {
			get { return direction; }
		}
		
		private Geometry.DoubleVector3D normal;
		public Geometry.DoubleVector3D Normal {
			get { return normal; }
		}
		
		private double distFromOrigin;
		public double DistFromOrigin {
			get { return distFromOrigin; }
		}
		
		double epsilon=1e-10;
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		public ReferenceLine(ReferenceLine p) {
			if (p != null) {
				this.direction = new Geometry.DoubleVector3D(p.Direction);
				this.normal = new Geometry.DoubleVector3D(p.Normal);
				this.distFromOrigin = p.DistFromOrigin;
			}
		}
		
		public ReferenceLine(Geometry.FloatPoint3D p, Geometry.FloatPoint3D q) : this (new Geometry.DoubleVector3D(p), new Geometry.DoubleVector3D(q)) { }
		
		public ReferenceLine(Geometry.DoublePoint3D p, Geometry.DoublePoint3D q) : this (new Geometry.DoubleVector3D(p), new Geometry.DoubleVector3D(q)) { }
		
		public ReferenceLine(Geometry.DoubleVector3D p, Geometry.DoubleVector3D q)
		{
			Geometry.DoubleVector3D normal_tmp=new Geometry.DoubleVector3D(p);
			normal_tmp.Sub(q);
			// The scale is t = -q·(p - q)/|p - q|², which makes q + t(p - q) the foot of the
			// perpendicular from the origin; p and q must differ. Example: p=(-1,1,0) and
			// q=(1,1,0) give t=0.5, normal (0,1,0), distance 1 and direction (1,0,0).
			normal_tmp.Scale((q.LengthSquared()-q.Dot(p))/normal_tmp.LengthSquared());
			normal_tmp.Add(q);
			this.normal = normal_tmp;
			
			this.distFromOrigin = this.normal.Length();
			// A line through the origin has no perpendicular direction, so the x-axis is used;
			// with zero distance, the point on the line is still the origin.
			if (distFromOrigin<epsilon) {
				this.normal.Set(1.0,0.0,0.0);
			}else{
				this.normal.Normalize();
			}
			
			Geometry.DoubleVector3D dir_tmp=new Geometry.DoubleVector3D(q);
			dir_tmp.Sub(p);
			dir_tmp.Normalize();
			this.direction = dir_tmp;
		}
		
		public ReferenceLine(Geometry.DoubleVector3D dir, Geometry.DoubleVector3D n, double d)
		{
			// Direction and normal are not checked for being perpendicular, and d is taken as
			// given.
			this.direction = new Geometry.DoubleVector3D(dir);
			this.direction.Normalize();
			this.normal = new Geometry.DoubleVector3D(n);
			this.normal.Normalize();
			this.distFromOrigin = d;
		}
		
		public Geometry.DoubleVector3D getScaledNormal ()
		{
			Geometry.DoubleVector3D scaledNormal;
			scaledNormal=new Geometry.DoubleVector3D(this.normal);
			scaledNormal.Scale(this.distFromOrigin);
			return scaledNormal;
		}
		
		public double distanceToLine(Geometry.DoublePoint3D p)
		{
			
			double dist;
			Geometry.DoubleVector3D normalScaled, normalScaledToPoint,tmp;
			normalScaled=new Geometry.DoubleVector3D(this.normal);
			normalScaled.Scale(this.distFromOrigin);
			normalScaledToPoint=new Geometry.DoubleVector3D(p.x-normalScaled.x,p.y-normalScaled.y,p.z-normalScaled.z);
			
			tmp = new Geometry.DoubleVector3D();
			tmp.Cross(normalScaledToPoint,this.direction);
			
			// Length of (p - foot) × direction divided by the direction length. For the line in
			// the example above, p=(3,4,0) gives 3.
			dist=Math.Abs(tmp.Length()/this.direction.Length());
			
			return (dist);
		}
		
		public Geometry.DoublePoint3D getClosestPointOnLine(Geometry.DoublePoint3D p)
		{
			Geometry.DoubleVector3D vp=new Geometry.DoubleVector3D(p);
			// The second term corrects for a normal that is not perpendicular to the direction, so
			// the result is the projection onto the line through distance·normal. Example from
			// above: p=(3,4,0) gives 3 and the point (3,1,0).
			double lengthDir = vp.Dot(this.direction) - (this.direction.Dot(this.normal)*this.distFromOrigin);
			Geometry.DoublePoint3D closestPoint = new Geometry.DoublePoint3D(this.direction);
			closestPoint.Scale(lengthDir);
			closestPoint.x += this.distFromOrigin * this.normal.x;
			closestPoint.y += this.distFromOrigin * this.normal.y;
			closestPoint.z += this.distFromOrigin * this.normal.z;
			return (closestPoint);
		}
		
		public static void main(String[] args)
		{
						
			Geometry.DoubleVector3D vec=new Geometry.DoubleVector3D(-4.0,1.0,1.0);
			Geometry.DoubleVector3D vec2=new Geometry.DoubleVector3D(2.0,0.0,1.0);
			ReferenceLine line=new ReferenceLine (vec, vec2, vec2.Length());
			
			Geometry.DoublePoint3D p=new Geometry.DoublePoint3D(0,5,6);
			line.getClosestPointOnLine(p);
			
		}
		
	}
}
