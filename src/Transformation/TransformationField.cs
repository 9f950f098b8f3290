/*
 * Abstract base for a mapping that sends one 3D point to another through transform.
 */
using Geometry;

namespace MathUtil.Transformation
{
    public abstract class TransformationField
    {
        public abstract DoublePoint3D transform(DoublePoint3D inPoint);
    }
}
