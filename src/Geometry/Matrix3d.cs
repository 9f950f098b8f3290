namespace Geometry
{
    /// <summary>
    /// A 3x3 matrix, zero when new.
    /// </summary>
    public class Matrix3d
    {
        internal double[,] m = new double[3, 3];

        public void set(int i, int j, double v)
        {
            m[i, j] = v;
        }

        public void setColumn(int j, DoubleVector3D v)
        {
            m[0, j] = v.x;
            m[1, j] = v.y;
            m[2, j] = v.z;
        }
    }
}
