using System;

namespace Geometry
{
    public class DoubleVector3D : Tuple3D
    {
        public DoubleVector3D()
        {
        }

        public DoubleVector3D(double x, double y, double z) : base(x, y, z)
        {
        }

        /// <summary>
        /// Copies a vector, or takes the vector from the origin to a point.
        /// </summary>
        public DoubleVector3D(Tuple3D t) : base(t.x, t.y, t.z)
        {
        }

        public DoubleVector3D(FloatPoint3D p) : base(p.x, p.y, p.z)
        {
        }

        /// <summary>
        /// Takes the first three entries of the array.
        /// </summary>
        public DoubleVector3D(double[] v) : base(v[0], v[1], v[2])
        {
        }

        /// <summary>
        /// this = a x b. a or b may be this vector itself.
        /// </summary>
        public void Cross(DoubleVector3D a, DoubleVector3D b)
        {
            Set(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public double Dot(DoubleVector3D v)
        {
            return x * v.x + y * v.y + z * v.z;
        }

        public double LengthSquared()
        {
            return Dot(this);
        }

        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// Scales this vector to unit length. A zero-length vector is left as it is.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            if (length > 0.0)
            {
                Scale(1.0 / length);
            }
        }

        public DoubleVector3D Normalized()
        {
            DoubleVector3D v = new DoubleVector3D(this);
            v.Normalize();
            return v;
        }

        /// <summary>
        /// Unsigned angle to v, in [0, pi].
        /// </summary>
        public double Angle(DoubleVector3D v)
        {
            double cos = Dot(v) / (Length() * v.Length());
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
        }

        public static double operator *(DoubleVector3D a, DoubleVector3D b)
        {
            return a.Dot(b);
        }

        public static DoubleVector3D operator *(double s, DoubleVector3D v)
        {
            return new DoubleVector3D(s * v.x, s * v.y, s * v.z);
        }
    }
}
