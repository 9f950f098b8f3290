namespace Geometry
{
    [System.Serializable]
    public class DoublePoint3D : Tuple3D
    {
        public DoublePoint3D()
        {
        }

        public DoublePoint3D(double x, double y, double z) : base(x, y, z)
        {
        }

        /// <summary>
        /// Copies a point, or places a point at the tip of a vector from the origin.
        /// </summary>
        public DoublePoint3D(Tuple3D t) : base(t.x, t.y, t.z)
        {
        }

        public double Distance(DoublePoint3D p)
        {
            return (p - this).Length();
        }

        public static DoubleVector3D operator -(DoublePoint3D p, DoublePoint3D q)
        {
            return new DoubleVector3D(p.x - q.x, p.y - q.y, p.z - q.z);
        }

        public static DoublePoint3D operator +(DoublePoint3D p, DoubleVector3D v)
        {
            return new DoublePoint3D(p.x + v.x, p.y + v.y, p.z + v.z);
        }
    }
}
