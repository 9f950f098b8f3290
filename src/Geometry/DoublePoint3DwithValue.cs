namespace Geometry
{
    /// <summary>
    /// A position p carrying a value v.
    /// </summary>
    public class DoublePoint3DwithValue
    {
        public DoublePoint3D p;
        public double v;

        public DoublePoint3DwithValue(DoublePoint3D p, double v)
        {
            this.p = p;
            this.v = v;
        }
    }
}
