namespace Geometry
{
    /// <summary>
    /// The coordinates and the arithmetic that DoublePoint3D and DoubleVector3D share. Each method
    /// changes this tuple in place.
    /// </summary>
    [System.Serializable]
    public abstract class Tuple3D
    {
        public double x;
        public double y;
        public double z;

        protected Tuple3D()
        {
        }

        protected Tuple3D(double x, double y, double z)
        {
            Set(x, y, z);
        }

        public void Set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void Add(Tuple3D t)
        {
            Set(x + t.x, y + t.y, z + t.z);
        }

        public void Sub(Tuple3D t)
        {
            Set(x - t.x, y - t.y, z - t.z);
        }

        public void Scale(double s)
        {
            Set(s * x, s * y, s * z);
        }

        /// <summary>
        /// this = s * this + t1.
        /// </summary>
        public void ScaleAdd(double s, Tuple3D t1)
        {
            Set(s * x + t1.x, s * y + t1.y, s * z + t1.z);
        }

        /// <summary>
        /// this = s * t1 + t2. Every product is taken before anything is written, so t1 or t2 may
        /// be this tuple itself.
        /// </summary>
        public void ScaleAdd(double s, Tuple3D t1, Tuple3D t2)
        {
            Set(s * t1.x + t2.x, s * t1.y + t2.y, s * t1.z + t2.z);
        }
    }
}
