using Geometry;
using System.Collections.Generic;

namespace MathUtil
{
    /// <summary>
    /// An ordered list of points, with a flag saying whether the outline is closed.
    /// </summary>
    [System.Serializable]
    public class Contour
    {
        /// <summary>
        /// List of points of the contour.
        /// </summary>
        public List<DoublePoint3D> pointList = new List<DoublePoint3D>();  // Auch von aussen setzbar.

        public List<DoublePoint3D> PointList 
        {
            get { return pointList; }
            set { pointList = value; }
        }
        /// <summary>
        /// Flag if closed.
        /// </summary>
        private bool closed;

        public bool Closed
        {
            get { return closed; }
            set { closed = value; }
        }

        /// <summary>
        /// Number of points in this contour.
        /// </summary>
        /// <returns></returns>
        public int getNrOfPoints()
        {
            // The setter can store null, so this counts a null list as empty.
            if (pointList == null)
            {
                return 0;
            }

            return pointList.Count;
        }

        /// <param name="point"></param>
        public void addPoint(DoublePoint3D point)
        {
            pointList.Add(new DoublePoint3D(point));
        }
    }
}
