using System;
using System.Collections.Generic;
using Geometry;

namespace MathUtil
{
    /// <summary>
    /// A class representing a set of contours, 
    /// e.g. a set of contours delineating an organ.
    /// </summary>
    [Serializable]
    public class ContourSet
    {
        /// <summary>
        /// List of all contours in this set.
        /// </summary>
        public List<Contour> contourList = new List<Contour>();

        public List<Contour> ContourList
        {
            get { return contourList; }
            set { contourList = value; }
        }
        /// <summary>
        /// Set all Contours to be open or closed.
        /// </summary>
        /// <param name="val"></param>
        public void setClosed(bool val)
        {
            // Sets the flag on each contour currently held. Contours added later keep their own
            // flag.
            foreach (Contour c in contourList)
            {
                c.Closed = val;
            }
        }

        /// <summary>
        /// Adds a contour to this set.
        /// </summary>
        /// <param name="contour"></param>
        public void addContour(Contour contour)
        {
            contourList.Add(contour);
        }

        /// <summary>
        /// The specific contour object, identified by its current nr involved.
        /// </summary>
        /// <param name="i">Contournumber in this contour set.</param>
        /// <returns></returns>
        public Contour getContour(int i)
        {
            if (contourList == null)
            {
                return null;
            }
           
            // Null only when the list itself is null. An index out of range throws.
            return contourList[i];
        }

        /// <summary>
        /// The number of contours in this contour set.
        /// </summary>
        /// <returns></returns>
        public int getNrOfContours()
        {
            if (contourList == null)
            {
                return 0;
            }

            return contourList.Count;
        }

        /// <summary>
        /// List of all points of all contour of this contourset.
        /// </summary>
        /// <returns></returns>
        public DoublePoint3D[] getAllContourPoints()
        {
            // The array is sized by counting all points first, so the array is filled without
            // resizing. A contour whose point list is null adds 0 to the count and is skipped.
            int totalCount = 0;

            foreach (Contour c in contourList)
            {// summe aller punkte in allen konturen
                totalCount += c.getNrOfPoints();
            }

            DoublePoint3D [] retVal = new DoublePoint3D[totalCount];

            int n = 0;
            foreach (Contour c in contourList)
            {
                if (c.pointList == null)
                {
                    continue;
                }
                foreach (DoublePoint3D p in c.pointList) 
                {
                    // Stores references to the contours' own points, not copies.
                    retVal[n++] = p;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Calculates a center (e. g. averaging) of the contourset .
        /// </summary>
        /// <returns></returns>
        public DoublePoint3D getCenter()
        {
            DoublePoint3D p = new DoublePoint3D();
            // A float count stops being exact above about 16 million points.
            float n=0;
            foreach (Contour c in contourList)
            {
                if (c.pointList == null)
                {
                    continue;
                }
                foreach (DoublePoint3D a in c.pointList)
                {
                    p.Add(a);
                    n = n + 1;
                }
            }
            p.Scale(1/n);
            return p;
        }
    }
}
