/*
 * A plane vector holding two double components and nothing else.
 */
namespace Geometry
{
    public class DoubleVector2D
    {
        public double x;
        public double y;
    }
}
