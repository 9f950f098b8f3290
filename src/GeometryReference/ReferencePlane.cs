/*
 * Represents a plane by a unit normal n and a distance d, with n·x = d for every point x on it,
 * plus a stored point on the plane. The constructors and set derive d from the point or the point
 * from d. Signed distance, projection and reflection rely on n having unit length. cut intersects
 * the plane with another plane, returning a ReferenceLine, or with a ReferenceLine, returning a
 * point. setPlanePoint and shiftPlane both change the stored point, but only shiftPlane updates d
 * to match.
 */
using System;
using Geometry;

namespace MathUtil.GeometryReference
{
	
	
	/// <summary>
	/// Description of GeometryReferencePlane.
	/// </summary>
	public class ReferencePlane
	{
		
		private Geometry.DoubleVector3D normal;
		private double distToOrigin;
		private Geometry.DoublePoint3D planePoint;
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		public ReferencePlane(ReferencePlane p) {
			this.normal = new Geometry.DoubleVector3D(p.Normal);
			this.distToOrigin = p.DistanceToOrigin;
			this.planePoint = new Geometry.DoublePoint3D(p.PlanePoint);
		}
		
		public ReferencePlane(Geometry.DoubleVector3D n, Geometry.DoublePoint3D planePoint)
		{
			set(n, planePoint);
		}
		
		public void set(Geometry.DoubleVector3D n, Geometry.DoublePoint3D planePoint)
		{
			this.normal = new Geometry.DoubleVector3D(n);
			this.normal.Normalize();
			// d is the signed distance of the plane from the origin along n. Example: n=(0,0,2)
			// and point (1,1,2) give n=(0,0,1) and d=2.
			this.distToOrigin = this.normal.Dot(new Geometry.DoubleVector3D(planePoint));
			this.planePoint = planePoint;
		}
		
		public ReferencePlane(Geometry.DoubleVector3D n, double d)
		{
			this.normal = new Geometry.DoubleVector3D(n);
			this.normal.Normalize();
			this.distToOrigin = d;
			// The stored point is the plane point nearest the origin.
			this.planePoint = new Geometry.DoublePoint3D(this.normal);
			this.planePoint.Scale(this.distToOrigin);
		}
		
		public void calcHessianNormalForm()
		{
			// Flips the sign so that d becomes positive; the plane and planePoint stay valid.
			// Example: n=(0,0,1), d=-2 becomes n=(0,0,-1), d=2. A plane through the origin is left
			// unchanged.
			if(this.distToOrigin!=0){
				//adaptation to hessian normal form
				this.normal.Scale(Math.Sign(this.distToOrigin));
				this.distToOrigin*=Math.Sign(this.distToOrigin);
			}else{
				System.Console.WriteLine("distToOrigin equals zero");
			}
		}
		
		public void switchNormalVector()
		{
			// Describes the same plane with reversed orientation, so every signed distance changes
			// sign.
			this.normal.Scale(-1.0);
			this.distToOrigin*=-1.0;
		}
		
		public Geometry.DoubleVector3D Normal
		{
			get { return normal; }
		}
		
		public double DistanceToOrigin
		{
			get { return distToOrigin; }
		}
		
		public Geometry.DoublePoint3D PlanePoint
		{
			get { return planePoint; }
		}
		
		public ReferenceLine cut(ReferencePlane plane2)
		{
			Geometry.DoubleVector3D n1 = normal;
			Geometry.DoubleVector3D n2 = plane2.normal;
			double c1 = distToOrigin;
			double c2 = plane2.distToOrigin;
			
			//direction vector of s = n1 x n2
			Geometry.DoubleVector3D direction = new Geometry.DoubleVector3D();
			// The direction is not normalized here; the ReferenceLine constructor normalizes it.
			direction.Cross(n1,n2);
			
			//check if the first two planes are parallel. In this case no cut is found
			double cosKappa = n1.Dot(n2);
			// Same-direction and opposite normals both count as parallel.
			if(Math.Abs(1.0-Math.Abs(cosKappa))<1e-15){
				//planes are parallel
				System.Console.WriteLine("obderia.cl.modeling.geometryReference.Plane.cut(): planes are parallel");
				return null;
			}
			
			// Each attempt below fixes one coordinate at zero and solves the remaining 2x2 system
			// n1·s = c1, n2·s = c2. A is reused, but every attempt overwrites all four entries,
			// and b stays the same.
			Matrix A=new Matrix(2,2);
			Matrix b=new Matrix(2,1);
			b.set(0, 0, c1);
			b.set(1, 0, c2);
			
			
			Geometry.DoubleVector3D supportVector=new Geometry.DoubleVector3D();
			//true as long as no support vector has been found
			bool pc2Flag=true;
			
			//try x=0
			if(pc2Flag){
				// The determinant tested below equals the x component of direction, so this
				// attempt succeeds exactly when the line crosses the plane x=0.
				if(Math.Abs(n1.y)>1e-10 || Math.Abs(n2.y)>1e-10){
					if(Math.Abs(n1.z)>1e-10 || Math.Abs(n2.z)>1e-10){
						if(Math.Abs(n1.y)>1e-10 || Math.Abs(n1.z)>1e-10){
							if(Math.Abs(n2.y)>1e-10 || Math.Abs(n2.z)>1e-10){

								//system is not singular?
								if(Math.Abs(n1.y*n2.z-n1.z*n2.y)>1e-10){
								
								
									A.set(0, 0, n1.y);
									A.set(0, 1, n1.z);
									
									A.set(1, 0, n2.y);
									A.set(1, 1, n2.z);
									
									try{
										Matrix v=A.solve(b);
										pc2Flag=false;
								
										supportVector.y=v.get(0, 0);
										supportVector.z=v.get(1, 0);
										supportVector.x=0.0;
									
									}catch (MatrixSingularException){
										pc2Flag=true;
									}
								}
							}
						}
					}
				}
			}
			
			//try y=0
			if(pc2Flag){
				// Here the determinant is minus the y component of direction. Example: planes z=0
				// and x=1 give direction (0,1,0). The x=0 attempt is skipped because both y
				// entries are zero, and this attempt solves x=1, z=0, giving the support point
				// (1,0,0).
				if(Math.Abs(n1.x)>1e-10 || Math.Abs(n2.x)>1e-10){
					if(Math.Abs(n1.z)>1e-10 || Math.Abs(n2.z)>1e-10){
						if(Math.Abs(n1.x)>1e-10 || Math.Abs(n1.z)>1e-10){
							if(Math.Abs(n2.x)>1e-10 || Math.Abs(n2.z)>1e-10){
							
								//system is not singular?
								if(Math.Abs(n1.x*n2.z-n1.z*n2.x)>1e-10){
								
								
									A.set(0, 0, n1.x);
									A.set(0, 1, n1.z);
									
									A.set(1, 0, n2.x);
									A.set(1, 1, n2.z);
									
									try{
										Matrix v=A.solve(b);
										pc2Flag=false;
									
										supportVector.x=v.get(0, 0);
										supportVector.z=v.get(1, 0);
										supportVector.y=0.0;
									
									}catch (MatrixSingularException){
										pc2Flag=true;
									}
							
								}
							}
						}
					}
				}
			}
			
			// Last attempt on z=0; if it is also singular no cut is found.
			if(pc2Flag){ //try z=0
				
 								// in this case z=0, b does not change
				
				A.set(0, 0, n1.x);
				// The determinant here is the z component of direction. Since direction is nonzero
				// after the parallel check, in exact arithmetic at least one of the three attempts
				// solves.
				A.set(0, 1, n1.y);
								
				A.set(1, 0, n2.x);
				A.set(1, 1, n2.y);
				
				try{
					Matrix v=A.solve(b);
				
					supportVector.x=v.get(0, 0);
					supportVector.y=v.get(1, 0);
					supportVector.z=0.0;
				}catch (MatrixSingularException){
					//no support vector found
					return null;
				}
				
			}
			
			// The support point lies on both planes but is generally not the point nearest the
			// origin. ReferenceLine stores it as distance times normal, and the correction term in
			// getClosestPointOnLine allows for such a normal.
			double distFromOrigin=supportVector.Length();
			
			//create PLine with support vector pointing at 0,0,0
			ReferenceLine pline=new ReferenceLine(direction, supportVector, distFromOrigin);
			
			return (pline);			
		}

		public Geometry.DoublePoint3D cut(ReferenceLine line, double accuracy) {
	    
	    	//geometric intersection
	    	Geometry.DoubleVector3D d=line.Direction;
	    	double shortest=d.Dot(this.normal);
	    	// A line nearly parallel to the plane yields a point with every coordinate at positive
	    	// infinity to mark that no intersection was found.
	    	if (Math.Abs(shortest)<accuracy)
	    		return (new Geometry.DoublePoint3D(double.PositiveInfinity,double.PositiveInfinity,double.PositiveInfinity));
	    	
	    	// Solves n·(foot + len·dir) = d for len. Example: plane z=2 and a line along z through
	    	// the origin give len 2 and the point (0,0,2).
	    	double len=(this.distToOrigin-line.DistFromOrigin*line.Normal.Dot(this.normal))/line.Direction.Dot(this.normal);
	    	Geometry.DoublePoint3D p=new Geometry.DoublePoint3D(line.Direction);
	    	p.Scale(len);
	    	p.ScaleAdd(line.DistFromOrigin,new Geometry.DoublePoint3D(line.Normal),p);
	    	
	    	return (p);
	    }
		
		public double signedDistance(Geometry.FloatPoint3D p){
			
			// Positive on the side the normal points to. Example: plane z=2 and point (0,0,5) give
			// 3.
			return normal.x*p.x + normal.y*p.y + normal.z*p.z - this.distToOrigin;
			
		}
		
		public double signedDistance(Geometry.DoublePoint3D p){
			return normal.x*p.x + normal.y*p.y + normal.z*p.z - this.distToOrigin;
		}
		
		public Geometry.DoubleVector3D getVectorInPlane(){
			
			Geometry.DoubleVector3D inPlaneVec=new Geometry.DoubleVector3D(double.PositiveInfinity,double.PositiveInfinity,double.PositiveInfinity);
			
			// Each branch builds a vector whose dot product with the normal is zero, for instance
			// (-ny/nx, 1, 0). The later branches run only when the earlier components are zero, so
			// they reduce to (1,0,0). A zero normal leaves every component at infinity.
			if(this.normal.x!=0.0){
				inPlaneVec=new Geometry.DoubleVector3D(-(this.normal.y/this.normal.x),1.0,0.0);
				inPlaneVec.Normalize();
			}else if(this.normal.y!=0.0){
				inPlaneVec=new Geometry.DoubleVector3D(1.0,-this.normal.x/this.normal.y,0.0);
				inPlaneVec.Normalize();
			}else if(this.normal.z!=0.0){
				inPlaneVec=new Geometry.DoubleVector3D(1.0,0.0,-(this.normal.x/this.normal.z));
				inPlaneVec.Normalize();
			}
			
			return (inPlaneVec);


		}
		
		public double absoluteDistance(Geometry.FloatPoint3D p){
			return Math.Abs(signedDistance(p));
		}
		
		public double absoluteDistance(Geometry.DoublePoint3D p){
			return Math.Abs(signedDistance(p));
		}
		
		public Geometry.DoublePoint3D projectToPlane(Geometry.DoublePoint3D p)
		{
			Geometry.DoubleVector3D normal_m_sd=new Geometry.DoubleVector3D(this.normal);
			// Example: plane z=2 projects (0,0,5) to (0,0,2).
			normal_m_sd.Scale(this.signedDistance(p));
			
			Geometry.DoublePoint3D pCpy=new Geometry.DoublePoint3D(p);
			pCpy.Sub(normal_m_sd);
			return pCpy;
		}
		
		public Geometry.DoublePoint3D reflectPointThroughPlane(Geometry.DoublePoint3D p)
		{
			
			Geometry.DoubleVector3D pd_pp=new Geometry.DoubleVector3D(this.projectToPlane(p));
			pd_pp.Sub(p);
			// Computes p + 2(proj - p). Example: plane z=2 maps (0,0,5) to (0,0,-1).
			pd_pp.Scale(2.0);
			Geometry.DoublePoint3D pCpy=new Geometry.DoublePoint3D(p);
			pCpy.Add(pd_pp);
			return pCpy;
		}
		
		public Geometry.DoubleVector3D reflectVectorThroughPlane(Geometry.DoubleVector3D p)
		{
			// Tracing the steps gives p - 2(n·p)n, which does not depend on d. Example: n=(0,0,1)
			// and p=(1,0,3) give (1,0,-3).
			Geometry.DoublePoint3D projPoint=this.projectToPlane(new Geometry.DoublePoint3D(p));
			
			Geometry.DoublePoint3D sum=new Geometry.DoublePoint3D(projPoint);
			sum.Add(p);
			Geometry.DoublePoint3D reflP=this.reflectPointThroughPlane(new Geometry.DoublePoint3D(sum));
			Geometry.DoubleVector3D reflVec=new Geometry.DoubleVector3D(reflP);
			reflVec.Sub(projPoint);
				
			return (reflVec);
			
			
			
		}
		
		public static void main(String[] args)
		{
		}
		
		public void setPlanePoint(Geometry.DoublePoint3D planePoint)
		{
			// d is not recomputed, so the new point must lie on the plane.
			this.planePoint = new Geometry.DoublePoint3D (planePoint);
		}
		
		public void shiftPlane (double dist)
		{
			DoubleVector3D normalScaled = new Geometry.DoubleVector3D (normal);
			normalScaled.Normalize();
			normalScaled.Scale (dist);
			// Moves the stored point by dist along the unit normal, and set then recomputes d. If
			// the point was on the plane, d grows by dist: for example d=2 and dist=1 give 3.
			normalScaled.Add (planePoint);
			set (normal, new DoublePoint3D (normalScaled));
		}


	}
}
