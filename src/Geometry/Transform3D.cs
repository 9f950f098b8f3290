namespace Geometry
{
    /// <summary>
    /// A 4x4 affine transform: a 3x3 part and a translation in the fourth column. It is the
    /// identity when new.
    /// </summary>
    public class Transform3D
    {
        private double[,] m = new double[4, 4] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        /// <summary>
        /// Sets the 3x3 part and leaves the rest as it is.
        /// </summary>
        public void set(Matrix3d m1)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    m[i, j] = m1.m[i, j];
                }
            }
        }

        public void set(int i, int j, double v)
        {
            m[i, j] = v;
        }

        public void setTranslation(DoubleVector3D t)
        {
            m[0, 3] = t.x;
            m[1, 3] = t.y;
            m[2, 3] = t.z;
        }

        public double[,] getMatrix()
        {
            return m;
        }

        /// <summary>
        /// Returns a new point, the 3x3 part and the translation applied to p. p is not changed.
        /// </summary>
        public DoublePoint3D transform(DoublePoint3D p)
        {
            DoublePoint3D result = new DoublePoint3D(transform(new DoubleVector3D(p)));
            result.Set(result.x + m[0, 3], result.y + m[1, 3], result.z + m[2, 3]);
            return result;
        }

        public FloatPoint3D transform(FloatPoint3D p)
        {
            DoublePoint3D result = transform(new DoublePoint3D(new DoubleVector3D(p)));
            return new FloatPoint3D { x = (float)result.x, y = (float)result.y, z = (float)result.z };
        }

        /// <summary>
        /// Returns a new vector, only the 3x3 part applied to v.
        /// </summary>
        public DoubleVector3D transform(DoubleVector3D v)
        {
            return new DoubleVector3D(
                m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z,
                m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z,
                m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);
        }
    }
}
