using Geometry;
using System;


namespace MathUtil
{
	/// <summary>
	/// Description of CoordinateSystem.
	/// </summary>
	public class CoordinateSystem
	{
		public static Geometry.DoubleVector3D e0=new Geometry.DoubleVector3D(1.0,0.0,0.0);
		public static Geometry.DoubleVector3D e1=new Geometry.DoubleVector3D(0.0,1.0,0.0);
		public static Geometry.DoubleVector3D e2=new Geometry.DoubleVector3D(0.0,0.0,1.0);
		
		private Geometry.DoubleVector3D xAxis=new Geometry.DoubleVector3D(e0);
		public Geometry.DoubleVector3D XAxis {
			get { return xAxis; }
			set { xAxis = value; }
		}
		
		private Geometry.DoubleVector3D yAxis=new Geometry.DoubleVector3D(e1);
		public Geometry.DoubleVector3D YAxis {
			get { return yAxis; }
			set { yAxis = value; }
		}
		
		private Geometry.DoubleVector3D zAxis=new Geometry.DoubleVector3D(e2);
		public Geometry.DoubleVector3D ZAxis {
			get { return zAxis; }
			set { zAxis = value; }
		}
		
		private Geometry.DoublePoint3D origin=new Geometry.DoublePoint3D(0.0,0.0,0.0);
		public Geometry.DoublePoint3D Origin {
			get { return origin; }
			set { origin = value; }
		}
		
		//matrix transforming from templates cs to wcs
		private Geometry.Transform3D t3dToWorld;
		
		//matrix trasforming from wcs to templates cs
		private Geometry.Transform3D t3dFromWorld;
		
		public CoordinateSystem()
		{
		}
		
		public CoordinateSystem(CoordinateSystem coor){
			this.xAxis=coor.xAxis;
			this.yAxis=coor.yAxis;
			this.zAxis=coor.zAxis;
			this.origin=coor.origin;
		}
		
		public CoordinateSystem(Geometry.DoubleVector3D v0,Geometry.DoubleVector3D v1,Geometry.DoubleVector3D v2,Geometry.DoublePoint3D p){
			this.xAxis=v0;
			this.yAxis=v1;
			this.zAxis=v2;
			this.origin=p;
		}
		
		public CoordinateSystem(Geometry.DoublePoint3D p,Geometry.DoubleVector3D[] vs){
			this.xAxis=vs[0];
			this.yAxis=vs[1];
			this.zAxis=vs[2];
			this.origin=p;
		}
		
		public CoordinateSystem (Geometry.DoubleVector3D vz)
			//creates orthonormal CoordinateSystem given with zAxis = vz
		{
			this.initByZAxis(vz, null);
		}
		
		/// <summary>
		/// The axes are replaced with new vectors, so earlier holders of XAxis/YAxis/ZAxis keep the
		/// old ones; cached transforms are not reset here.
		/// </summary>
		public void initByZAxis(Geometry.DoubleVector3D vz, CoordinateSystem refCS)
		{
			//copy vz, because the original shouldn't be modified
			zAxis = new Geometry.DoubleVector3D(vz);
			
			//all (3) axes are mutually orthonormal
			zAxis.Normalize();
			
			//all that remains is the determination of the two other orthonormal vectors defining
			//the CoordinateSystem:
			//follow the plan:
			//given: zAxis
			//1 search for vector (1,0,0),(0,1,0) or (0,0,1) which minimizes the dot product with zAxis; let that be tangVec
			//2 project out the normal component of tangVec on zAxis to receive xAxis
			//3 yAxis=zAxis cross xAxis
			
			//2
			if(refCS!=null){
				// With a reference system, its x axis is made normal to zAxis so successive frames
				// keep a similar x direction; a refCS x axis parallel to zAxis leaves a zero
				// vector to normalize.
				xAxis = CoordinateSystem.makeNormalTo(refCS.xAxis, zAxis);
			}else{
				xAxis = CoordinateSystem.getNormalVector(zAxis);
			}
			
			//3
			yAxis = new Geometry.DoubleVector3D();
			// z cross x gives y, making a right-handed frame since z and x are unit and
			// orthogonal.
			yAxis.Cross(zAxis,xAxis);
		}
		
		public Geometry.DoubleVector3D getXYPlaneVector(double phi)
			//this function returns a vector being the function of (this.xAxix,this.yAxis) and (phi)
			//calculated by scaling xAxis with cos(phi) and yAxis with sin(phi) and by adding them afterwards.
			//phi is the angle between the returned vector and xAxis within the xy-plane given by xAxis and yAxis
		{
			Geometry.DoubleVector3D xVector=new Geometry.DoubleVector3D(xAxis);
			xVector.Scale(Math.Cos(phi));
			
			Geometry.DoubleVector3D yVector=new Geometry.DoubleVector3D(this.yAxis);
			yVector.Scale(Math.Sin(phi));
			
			yVector.Add(xVector);
			
			return (yVector);			
			
		}
		
		public Geometry.Transform3D getTransformFromWorld()
		{
			
			// Both transforms are built together and cached on first use; changing an axis or the
			// origin afterwards does not rebuild them unless calcTransforms is called again.
			if(t3dToWorld==null || t3dFromWorld==null)
			{
				this.calcTransforms();
			}
				
			
			return t3dFromWorld;
		}
		
		public Geometry.Transform3D getTransformToWorld()
		{
			
			if(t3dToWorld==null || t3dFromWorld==null)
			{
				this.calcTransforms();
			}
				
			
			return t3dToWorld;
		}
		
		public void calcTransforms()
		{
			//1. matrix transforming from tMatCS to wcs
			//Rotation Matrix
			Geometry.Matrix3d rotMatToWorld=new Geometry.Matrix3d();
			// The axes become columns, so a local point (1,0,0) maps to origin plus xAxis.
			rotMatToWorld.setColumn(0,this.xAxis);
			rotMatToWorld.setColumn(1,this.yAxis);
			rotMatToWorld.setColumn(2,this.zAxis);
			
			//Transform Matrix
			t3dToWorld=new Geometry.Transform3D();
			t3dToWorld.set(rotMatToWorld);
			t3dToWorld.setTranslation(new Geometry.DoubleVector3D(this.origin));
			
			//2. matrix transforming from wcs to tMatCS
			Matrix matCopy = new Matrix(4,4);
			
			for(int i=0;i<4;i++){
				for(int j=0;j<4;j++){
					matCopy.set(i, j, t3dToWorld.getMatrix()[i,j]);
				}
			}
			
			// A general 4x4 inverse is used, so the axes need not be orthonormal; a singular axis
			// set makes the inverse fail.
			matCopy=matCopy.inverse();
			
			//matrix trafo cs to wcs inverse calculated above
			//extract Rotation matrix and translation
			Geometry.Matrix3d rotMatFromWorld=new Geometry.Matrix3d();
			
			for(int i=0;i<3;i++){
			
				for(int j=0;j<3;j++){
					rotMatFromWorld.set(i, j, matCopy.get(i,j));
				}
			}
			
			t3dFromWorld=new Geometry.Transform3D();
			t3dFromWorld.set(rotMatFromWorld);
			// The fourth column of the inverse holds the translation; for an orthonormal frame it
			// equals minus the transposed rotation times the origin.
			t3dFromWorld.setTranslation(new Geometry.DoubleVector3D(matCopy.get(0,3),matCopy.get(1,3),matCopy.get(2,3)));			
			
		}
		
		public Geometry.DoublePoint3D transformToWorld(Geometry.DoublePoint3D inPoint)
		{
			return (this.getTransformToWorld().transform(inPoint));
		}

		public Geometry.FloatPoint3D transformToWorld(Geometry.FloatPoint3D inPoint)
		{
			return (this.getTransformToWorld().transform(inPoint));
		}
		
		
		public Geometry.DoubleVector3D transformToWorld(Geometry.DoubleVector3D inVec)
		{
			return (this.transformToWorld(inVec,new Geometry.DoubleVector3D()));
		}
		
		public Geometry.DoubleVector3D transformFromWorld(Geometry.DoubleVector3D inVec)
		{
			return (this.getTransformFromWorld().transform(inVec));
		}
		
		/// <summary>
		/// outVec is not written; the result is the returned vector.
		/// </summary>
		public Geometry.DoubleVector3D transformToWorld(Geometry.DoubleVector3D inVec,Geometry.DoubleVector3D outVec)
		{
			return (this.getTransformToWorld().transform(inVec));
		}
		
		public Geometry.DoublePoint3D transformFromWorld(Geometry.DoublePoint3D inPoint)
		{
			return (this.getTransformFromWorld().transform(inPoint));
		}
		
		public static Geometry.DoubleVector3D makeNormalTo(
			//rejection
		Geometry.DoubleVector3D normVec,Geometry.DoubleVector3D tangVec)
		{
			// Removes the part of normVec along tangVec and normalizes; tangVec must be unit
			// length for this to be an exact rejection.
			double scaleTangVec=-1.0*normVec.Dot(tangVec);
			
			Geometry.DoubleVector3D normVecOrtho=new Geometry.DoubleVector3D(tangVec);
			normVecOrtho.ScaleAdd(scaleTangVec,normVec);
			normVecOrtho.Normalize();
			
			return normVecOrtho;
				
		}
		
		public static Geometry.DoubleVector3D getNormalVector(Geometry.DoubleVector3D inVec)
			//finds normal vector to inVec of unity length
			//searching is performed by finding axis vector el with minimal dot product with inVec
			//and projecting out the contribution of el on inVec
		{
			
			inVec = new Geometry.DoubleVector3D(inVec);
			inVec.Normalize();
			
			Geometry.DoubleVector3D el = new Geometry.DoubleVector3D();
				
				// The axis with the smallest absolute component of inVec is the one least parallel
				// to it, so the rejection never collapses; ties go to x before y.
				if((Math.Abs(inVec.x)<=Math.Abs(inVec.y))&&(Math.Abs(inVec.x)<=Math.Abs(inVec.z))){
					el = new Geometry.DoubleVector3D(1.0,0.0,0.0);
				}else if((Math.Abs(inVec.y)<=Math.Abs(inVec.x))&&(Math.Abs(inVec.y)<=Math.Abs(inVec.z))){
					el = new Geometry.DoubleVector3D(0.0,1.0,0.0);
				}else{
					el = new Geometry.DoubleVector3D(0.0,0.0,1.0);
				}
				
				double scaleEl=-1.0*el.Dot(inVec);
				Geometry.DoubleVector3D normVecOrtho = new Geometry.DoubleVector3D();
			
				// el minus (el·inVec)inVec: for inVec (0,0,1), el is (1,0,0) and the result is
				// (1,0,0).
				normVecOrtho.ScaleAdd(scaleEl,inVec,el);
				normVecOrtho.Normalize();
				
				return normVecOrtho;
		}
		
		
	}
}
