/*
 * Fits an interpolating B-spline through a sequence of points or scalar values and samples it at
 * evenly spaced parameters. A constructor gives each input a parameter in [0, 1] (equidistant,
 * chordal or centripetal) and then calls calculateSpline once per coordinate. Each call builds a
 * clamped knot vector by averaging parameters, solves for the de Boor values that make the curve
 * pass through the inputs, and evaluates the basis functions at every sample. The results are
 * stored in per-coordinate field arrays, which the getters, the length and curvature methods and
 * the linear interpolation method read later. Every constructor sets order, calcDerivatives and
 * interpolationType before any calculation, and these fields steer all of them.
 */
using System;
using System.Collections.Generic;
using Geometry;

namespace MathUtil
{
    /// <summary>
    /// Holds one fitted spline, and the constructor decides which coordinate arrays get filled: the
    /// 3D-vertex constructor fills x, y and z, the 2D one fills x and y, and both scalar
    /// constructors fill only x. Arrays that were never filled stay null. order is the degree plus
    /// one, for example 4 for a cubic, and it is also how many times each end knot repeats.
    /// </summary>
    public class BSpline
    {
        //global variables 
        private int order;
        /// <summary>
        /// Control values per coordinate, one per input value, produced by solving the
        /// interpolation system in calculateDeBoorPoints.
        /// </summary>
        private double[] deBoorXCoordinates;
        private double[] deBoorYCoordinates;
        private double[] deBoorZCoordinates; 
        /// <summary>
        /// Sampled spline values per coordinate, with stepNr + 1 entries at parameters 0, 1/stepNr,
        /// ..., 1.
        /// </summary>
        private double[] xSplineCoordinates;
        private double[] ySplineCoordinates;
        private double[] zSplineCoordinates;
        /// <summary>
        /// First and second derivatives with respect to the parameter at the same samples; they
        /// stay null unless calcDerivatives was true when calculateSpline ran.
        /// </summary>
        private double[] xSplineDerivativeCoordinates;
        private double[] ySplineDerivativeCoordinates;
        private double[] zSplineDerivativeCoordinates;
        private double[] xSplineSecondDerivativeCoordinates;
        private double[] ySplineSecondDerivativeCoordinates;
        private double[] zSplineSecondDerivativeCoordinates;
        /// <summary>
        /// Compared against the three INTERPOLATION_TYPE values in calculateParametrisation to
        /// choose the parameter spacing.
        /// </summary>
        private int interpolationType;
        /// <summary>
        /// Set by each constructor before calculateSpline runs; the two scalar constructors always
        /// set it to false.
        /// </summary>
        private bool calcDerivatives;

        /// <summary>
        /// Values accepted for interpolationType; any other value makes calculateParametrisation
        /// print a message and return all-zero parameters.
        /// </summary>
        public static int INTERPOLATION_TYPE_Equidistant = 1;
        public static int INTERPOLATION_TYPE_Chordal = 2;
        public static int INTERPOLATION_TYPE_Centripetal = 3;	
        /// <summary>
        /// Passed to calculateSpline to choose which set of field arrays receives its results; any
        /// other value is computed but nothing is stored.
        /// </summary>
        private const int xCoordinate = 0;
        private const int yCoordinate = 1;
        private const int zCoordinate = 2;

        /// <summary>
        /// Splits the vertices into three coordinate arrays that share one parameter vector, so x,
        /// y and z are sampled at the same positions and their arrays line up index by index.
        /// </summary>
        public BSpline(int order, List<DoublePoint3D> vertices, double stepSize, bool calcDerivatives, int interpolationType) 
        {
            this.order = order;
            this.calcDerivatives = calcDerivatives;
            this.interpolationType = interpolationType;
            double[] xValues = new double[vertices.Count];
            double[] yValues = new double[vertices.Count];
            double[] zValues = new double[vertices.Count];

            for (int i = 0; i < vertices.Count; i++)
            {
                xValues[i] = vertices[i].x; 
                yValues[i] = vertices[i].y;
                zValues[i] = vertices[i].z;
            }
            // Parameters span [0, 1]; the sample positions jTmp/stepNr in calculateSpline assume
            // the last parameter is 1.
            double[] parametrisedVector = calculateParametrisation(vertices, 0, 1);
            calculateSpline(xValues, parametrisedVector, stepSize, xCoordinate);
            calculateSpline(yValues, parametrisedVector, stepSize, yCoordinate);
            calculateSpline(zValues, parametrisedVector, stepSize, zCoordinate);
        }

        /// <summary>
        /// Same procedure as the 3D constructor but for x and y only; the z arrays stay null, so
        /// the 2D point list and 2D length methods are the ones to use with it.
        /// </summary>
        public BSpline(int order, List<DoublePoint2D> vertices, double stepSize, bool calcDerivatives, int interpolationType)
        {
            this.order = order;
            this.calcDerivatives = calcDerivatives;
            this.interpolationType = interpolationType;
            double[] xValues = new double[vertices.Count];
            double[] yValues = new double[vertices.Count];

            for (int i = 0; i < vertices.Count; i++)
            {
                xValues[i] = vertices[i].x;
                yValues[i] = vertices[i].y;
                
            }
            double[] parametrisedVector = calculateParametrisation(vertices, 0, 1);
            calculateSpline(xValues, parametrisedVector, stepSize, xCoordinate);
            calculateSpline(yValues, parametrisedVector, stepSize, yCoordinate);
           
        }

        /// <summary>
        /// Fits one series of values but takes the parameter spacing from the geometry of vertices,
        /// not from the values. inputData and vertices need the same count, because
        /// calculateDeBoorPoints builds one basis row per parameter into a matrix sized by the
        /// values. Only the x arrays are filled.
        /// </summary>
        public BSpline(int order, List<double> inputData, List<DoublePoint3D> vertices, double stepSize, int interpolationType)
        {
            this.order = order;
            this.calcDerivatives = false;
            this.interpolationType = interpolationType;
            double[] xValues = new double[inputData.Count];

            for (int i = 0; i < inputData.Count; i++)
            {
                xValues[i] = inputData[i];
            }

            double[] parametrisedVector = calculateParametrisation(vertices, 0, 1);
            calculateSpline(xValues, parametrisedVector, stepSize, xCoordinate);

        }

        /// <summary>
        /// Fits one series of values whose parameters come from the values themselves, since each
        /// value becomes the point (value, 0, 0). With chordal spacing, values 0, 1, 3 give steps 1
        /// and 2 and therefore parameters 0, 1/3 and 1.
        /// </summary>
        public BSpline(int order, List<double> inputData, double stepSize, int interpolationType)
        {
            this.order = order;
            this.calcDerivatives = false;
            this.interpolationType = interpolationType;
            List<DoublePoint3D> vertices = new List<DoublePoint3D>();
            double[] xValues = new double[inputData.Count];
            double[] yValues = new double[inputData.Count];
            double[] zValues = new double[inputData.Count];

            for (int i = 0; i < inputData.Count; i++)
            {
                xValues[i] = inputData[i];
                yValues[i] = 0;
                zValues[i] = 0;
                DoublePoint3D point = new DoublePoint3D(xValues[i], yValues[i], zValues[i]);
                vertices.Add(point);
            }
  
            double[] parametrisedVector = calculateParametrisation(vertices, 0, 1);
            calculateSpline(xValues, parametrisedVector, stepSize, xCoordinate);

        }

        /// <summary>
        /// Pairs the three de Boor arrays by index, so it needs the 3D-vertex constructor; after
        /// any other constructor the y or z array is null.
        /// </summary>
        public List<DoublePoint3D> getDeBoorPointList()
        {
            List<DoublePoint3D> pointList = new List<DoublePoint3D>();
            for (int i = 0; i < deBoorXCoordinates.Length; i++)
            {
                pointList.Add(new DoublePoint3D(deBoorXCoordinates[i], deBoorYCoordinates[i], deBoorZCoordinates[i]));
            }
            return pointList;
        }

        /// <summary>
        /// Returns the field array itself rather than a copy, so changes made by the caller alter
        /// the stored samples.
        /// </summary>
        public double[] getXSplineCoordinates()
        {
            return xSplineCoordinates;
        }

        /// <summary>
        /// Copies the x samples into a new list, so the caller gets separate storage; this is the
        /// natural result to read after the scalar constructors.
        /// </summary>
        public List<double> getOneDimensionalSpline()
        {
            List<double> splineVector = new List<double>();
            foreach (double x in xSplineCoordinates)
            {
                splineVector.Add(x);
            }
            return splineVector;
        }

        public double[] getYSplineCoordinates()
        {
            return ySplineCoordinates;
        }

        public double[] getZSplineCoordinates()
        {
            return zSplineCoordinates;
        }

        /// <summary>
        /// Null unless calcDerivatives was set; the values are derivatives with respect to the
        /// parameter in [0, 1], not with respect to arc length.
        /// </summary>
        public double[] getXSplineDerivativeCoordinates()
        {
            return xSplineDerivativeCoordinates;
        }

        public double[] getYSplineDerivativeCoordinates()
        {
            return ySplineDerivativeCoordinates;
        }

        public double[] getZSplineDerivativeCoordinates()
        {
            return zSplineDerivativeCoordinates;
        }

        public double[] getXSplineSecondDerivativeCoordinates()
        {
            return xSplineSecondDerivativeCoordinates;
        }

        public double[] getYSplineSecondDerivativeCoordinates()
        {
            return ySplineSecondDerivativeCoordinates;
        }

        public double[] getZSplineSecondDerivativeCoordinates()
        {
            return zSplineSecondDerivativeCoordinates;
        }

        /// <summary>
        /// Needs x, y and z samples, which only the 3D-vertex constructor provides.
        /// </summary>
        public List<DoublePoint3D> getSplinePointList()
        {
            List<DoublePoint3D> pointList = new List<DoublePoint3D>();
            for (int i = 0; i < xSplineCoordinates.Length; i++)
            {
                pointList.Add(new DoublePoint3D(xSplineCoordinates[i], ySplineCoordinates[i], zSplineCoordinates[i]));
            }
            return pointList;
        }

        /// <summary>
        /// Reads only x and y, so it works after either the 2D or the 3D vertex constructor.
        /// </summary>
        public List<DoublePoint2D> getSpline2DPointList()
        {
            List<DoublePoint2D> pointList = new List<DoublePoint2D>();
            for (int i = 0; i < xSplineCoordinates.Length; i++)
            {
                pointList.Add(new DoublePoint2D(xSplineCoordinates[i], ySplineCoordinates[i]));
            }
            return pointList;
        }

        /// <summary>
        /// Needs calcDerivatives and all three coordinates; each vector is the parameter derivative
        /// at the matching sample of getSplinePointList.
        /// </summary>
        public List<DoubleVector3D> getSplineDerivative()
        {
            List<DoubleVector3D> vectorList = new List<DoubleVector3D>();
            for (int i = 0; i < xSplineDerivativeCoordinates.Length; i++)
            {
                DoubleVector3D derivativeVector = new DoubleVector3D(xSplineDerivativeCoordinates[i], ySplineDerivativeCoordinates[i], zSplineDerivativeCoordinates[i]);
                vectorList.Add(derivativeVector);
            }
            return vectorList;
        }

        public List<DoubleVector3D> getSplineSecondDerivative()
        {
            List<DoubleVector3D> vectorList = new List<DoubleVector3D>();
            for (int i = 0; i < xSplineSecondDerivativeCoordinates.Length; i++)
            {
                DoubleVector3D secondDerivativeVector = new DoubleVector3D(xSplineSecondDerivativeCoordinates[i], ySplineSecondDerivativeCoordinates[i], zSplineSecondDerivativeCoordinates[i]);
                vectorList.Add(secondDerivativeVector);
            }
            return vectorList;
        }

        /// <summary>
        /// Evaluates the curvature |r' × r''| / |r'|³ at every sample, where r' and r'' are the
        /// parameter derivatives; this quotient does not depend on how the curve is parametrised.
        /// For r' = (1, 0, 0) and r'' = (0, 2, 0), the cross product has length 2 and |r'|³ is 1,
        /// so the curvature is 2.
        /// </summary>
        public List<float> getSplineCurvature()
        {
            List<float> curvatureList = new List<float>();
            for (int i = 0; i < xSplineDerivativeCoordinates.Length; i++)
            {
                DoubleVector3D derivativeVector = new DoubleVector3D(xSplineDerivativeCoordinates[i], ySplineDerivativeCoordinates[i], zSplineDerivativeCoordinates[i]);
                DoubleVector3D secondDerivativeVector = new DoubleVector3D(xSplineSecondDerivativeCoordinates[i], ySplineSecondDerivativeCoordinates[i], zSplineSecondDerivativeCoordinates[i]);

                DoubleVector3D length = new DoubleVector3D();
                length.Cross(derivativeVector, secondDerivativeVector);
                // Float division does not throw, so a sample where the first derivative is zero
                // gives infinity or NaN instead of an exception.
                float curvature = ((float)length.Length()) / ((float)Math.Pow(derivativeVector.Length(), 3));
                curvatureList.Add(curvature);
            }
            return curvatureList;
        }
		
		/// <summary>
		/// Differentiates the basis functions with N'(i,j) = j/(t(i+j) − t(i))·N(i,j−1) −
		/// j/(t(i+j+1) − t(i+1))·N(i+1,j−1). N comes from the level lists that
		/// calculateBSplineBasisfunction returns for the same position and knots. The result has
		/// the same triangular shape as those lists, and level 0 is all zero because piecewise
		/// constants have zero derivative inside a span.
		/// </summary>
		private List<List<double>> calculateBSplineBasisfunctionDerivative(double[] knotVector, double position, List<List<double>> BSplineBasisfunctionList)
        {
            List<List<double>> BSplineBasisfunctionDerivativeList = new List<List<double>>();
            int tempLength = knotVector.Length - 1;
            for (int j = 0; j <= order - 1; j++)
            {
                List<double> tempVector = new List<double>();
                for (int i = 0; i < tempLength; i++)
                {
                    if (j == 0)
                    {
                        tempVector.Add(0);
                    }
                    else
                    {
                        double tempLeft = (position - knotVector[i]) / (knotVector[i + j] - knotVector[i]);
                        double tempRight = (knotVector[i + j + 1] - position) / (knotVector[i + j + 1] - knotVector[i + 1]);
                        double tempLeft2 = (j / (knotVector[i + j] - knotVector[i]));
                        double tempRight2 = (-j / (knotVector[i + j + 1] - knotVector[i + 1]));

                        if (double.IsNaN(tempLeft) || double.IsNegativeInfinity(tempLeft) || double.IsPositiveInfinity(tempLeft))
                        {
                            tempLeft = 0;
                        }

                        if (double.IsNaN(tempRight) || double.IsNegativeInfinity(tempRight) || double.IsPositiveInfinity(tempRight))
                        {
                            tempRight = 0;
                        }

                        // A zero-width interval between repeated knots makes this quotient
                        // infinite or NaN, so it is set to 0, following the usual convention that
                        // such terms vanish.
                        if (double.IsNaN(tempLeft2) || double.IsNegativeInfinity(tempLeft2) || double.IsPositiveInfinity(tempLeft2))
                        {
                            tempLeft2 = 0;
                        }

                        if (double.IsNaN(tempRight2) || double.IsNegativeInfinity(tempRight2) || double.IsPositiveInfinity(tempRight2))
                        {
                            tempRight2 = 0;
                        }

                        tempVector.Add(tempLeft2 * BSplineBasisfunctionList[j - 1][i] + tempRight2 * BSplineBasisfunctionList[j - 1][i + 1]);
                    }                    
                }
                // Each higher level combines neighbours i and i + 1 of the level below, so it has
                // one entry fewer.
                tempLength--;
                BSplineBasisfunctionDerivativeList.Add(tempVector);
            }

            return BSplineBasisfunctionDerivativeList;
        }

        /// <summary>
        /// Applies the same recursion to the first-derivative levels instead of the basis levels.
        /// The coefficients j/(…) do not depend on position, so differentiating the
        /// first-derivative formula gives N''(i,j) from N'(i,j−1) and N'(i+1,j−1). It must
        /// therefore receive the list from calculateBSplineBasisfunctionDerivative for the same
        /// position and knots.
        /// </summary>
        private List<List<double>> calculateBSplineBasisfunctionSecondDerivative(double[] knotVector, double position, List<List<double>> BSplineBasisfunctionDerivativeList)
        {
            List<List<double>> BSplineBasisfunctionSecondDerivativeList = new List<List<double>>();
            int tempLength = knotVector.Length - 1;
            for (int j = 0; j <= order - 1; j++)
            {
                List<double> tempVector = new List<double>();
                for (int i = 0; i < tempLength; i++)
                {
                    if (j == 0)
                    {
                        tempVector.Add(0);
                    }
                    else
                    {
                        double tempLeft = (position - knotVector[i]) / (knotVector[i + j] - knotVector[i]);
                        double tempRight = (knotVector[i + j + 1] - position) / (knotVector[i + j + 1] - knotVector[i + 1]);
                        double tempLeft2 = (j / (knotVector[i + j] - knotVector[i]));
                        double tempRight2 = (-j / (knotVector[i + j + 1] - knotVector[i + 1]));

                        if (double.IsNaN(tempLeft) || double.IsNegativeInfinity(tempLeft) || double.IsPositiveInfinity(tempLeft))
                        {
                            tempLeft = 0;
                        }

                        if (double.IsNaN(tempRight) || double.IsNegativeInfinity(tempRight) || double.IsPositiveInfinity(tempRight))
                        {
                            tempRight = 0;
                        }

                        if (double.IsNaN(tempLeft2) || double.IsNegativeInfinity(tempLeft2) || double.IsPositiveInfinity(tempLeft2))
                        {
                            tempLeft2 = 0;
                        }

                        if (double.IsNaN(tempRight2) || double.IsNegativeInfinity(tempRight2) || double.IsPositiveInfinity(tempRight2))
                        {
                            tempRight2 = 0;
                        }

                        tempVector.Add(tempLeft2 * BSplineBasisfunctionDerivativeList[j - 1][i] + tempRight2 * BSplineBasisfunctionDerivativeList[j - 1][i + 1]);
                    }
                }
                tempLength--;
                BSplineBasisfunctionSecondDerivativeList.Add(tempVector);
            }

            return BSplineBasisfunctionSecondDerivativeList;
        }

        /// <summary>
        /// Evaluates all basis functions at one position with the Cox–de Boor recursion and returns
        /// one list per degree from 0 to order − 1. The last list has knots − order entries, one
        /// per de Boor value. For knots 0,0,0,0,0.5,1,1,1,1 and order 4, the lists have 8, 7, 6 and
        /// 5 entries.
        /// </summary>
        private List<List<double>> calculateBSplineBasisfunction(double[] knotVector, double position)
        {
            List<List<double>> BSplineBasisfunctionList = new List<List<double>>();
            double knotValueLeft = 0.0;
            double knotValueRight = 0.0;
           
            //calcualte knot span
            for (int i = 0; i < knotVector.Length; i++)
            {
                // Ends with the largest knot not above position; starting from 0.0 depends on the
                // knots being non-negative, which holds for parameters in [0, 1].
                if (knotVector[i] <= position && knotVector[i] >= knotValueLeft)
                {
                    knotValueLeft = knotVector[i];
                }

                // Records, as a double, the index of the first knot equal to the last knot, which
                // is where the clamped end block starts; in the example above it is 5.
                if (knotVector[i] == knotVector[knotVector.Length-1] && knotValueRight == 0.0)
                {
                    knotValueRight = i;
                }
            }

            //calculate basis function
            int tempLength = knotVector.Length - 1;
            int j1 = 0;
            for (int j = 0; j <= order - 1; j++)
            {
                List<double> tempVector = new List<double>();
                
                for (int i = 0; i < tempLength; i++)
                {                  
                    if (j == 0)
                    {
                        // At degree 0 an entry is 1 only on the half-open span from t(i) to t(i+1)
                        // that contains position, and the inequality skips empty spans between
                        // repeated knots. For example, position 0.7 sets index 4, the span [0.5,
                        // 1).
                        if (knotVector[i] == knotValueLeft && knotVector[i + 1] != knotValueLeft)
                        {
                            tempVector.Add(1);
                        }
                        else if (position == knotVector[knotVector.Length - 1] && j1 == (knotValueRight - 1.0))
                        {
                            // Position 1 lies in no half-open span, so the last non-empty span, at
                            // index knotValueRight − 1 (4 in the example), is set to 1. Without
                            // this branch every basis function would be 0 at the end and the curve
                            // would not reach its last point.
                            tempVector.Add(1.0);
                        }
                      
                        else
                        {
                            tempVector.Add(0);
                        }
                        // j1 only advances at degree 0, so there it always equals i.
                        j1++;
                    }
                    else
                    {
                        // These are the Cox–de Boor weights (u − t(i))/(t(i+j) − t(i)) and
                        // (t(i+j+1) − u)/(t(i+j+1) − t(i+1)); a zero denominator from repeated
                        // knots is turned into 0 below.
                        double temp1 = (position - knotVector[i]) / (knotVector[i + j] - knotVector[i]);
                        double temp2 = (knotVector[i + j + 1] - position) / (knotVector[i + j + 1] - knotVector[i + 1]);
                       
                        if (double.IsNaN(temp1) || double.IsNegativeInfinity(temp1) || double.IsPositiveInfinity(temp1))
                        {
                            temp1 = 0;
                        }

                        if (double.IsNaN(temp2) || double.IsNegativeInfinity(temp2) || double.IsPositiveInfinity(temp2))
                        {
                            temp2 = 0;
                        }
                        tempVector.Add(temp1 * BSplineBasisfunctionList[j - 1][i] + temp2 * BSplineBasisfunctionList[j - 1][i + 1]);
                    }                    
                }
                tempLength--;
                BSplineBasisfunctionList.Add(tempVector);
            }

            return BSplineBasisfunctionList;
        }

        /// <summary>
        /// Sets up the interpolation system B·D = Y. Row k of B holds the highest-degree basis
        /// values at the k-th parameter, and Y holds the data values. Matrix.solve returns a column
        /// with one de Boor value per data value. Both dimensions equal the number of values, so
        /// the parameter vector must be as long as yValues.
        /// </summary>
        private double[][] calculateDeBoorPoints(double[] parametrisedVector, double[] knotVector, double[] yValues)
        {
            double[][] yValues2d = new double[yValues.Length][];
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues2d[i] = new double[1];
                yValues2d[i][0] = yValues[i];
            }
            Matrix YVector = new Matrix(yValues2d);
            double[][] basisFunction = new double[yValues.Length][];
            for (int k = 0; k < parametrisedVector.Length; k++)
            {
                // Only the last level, degree order − 1, is used here; it has exactly
                // yValues.Length entries because the knot vector has yValues.Length + order knots.
                List<double> tempVector = calculateBSplineBasisfunction(knotVector, parametrisedVector[k])[order - 1];
                basisFunction[k] = new double[yValues.Length];

                for (int j = 0; j < tempVector.Count; j++)
                {
                    basisFunction[k][j] = tempVector[j];
                }
            }
            Matrix BasisMatrix = new Matrix(basisFunction);
            Matrix solution = BasisMatrix.solve(YVector);
            return solution.getArray();
        }

        /// <summary>
        /// Fits and samples one coordinate. It builds the knot vector, solves for that coordinate's
        /// de Boor values, then evaluates the basis functions (and, if requested, their
        /// derivatives) at stepNr + 1 positions and multiplies them by the de Boor column. Results
        /// overwrite the field arrays chosen by coordinate.
        /// </summary>
        public void calculateSpline(double[] inputVector, double[] parametrisedVector, double stepSize, int coordinate)
        {
            // Number of intervals. With parameters ending at 1 and stepSize 0.1 it is 10, giving
            // 11 samples. The cast truncates: stepSize 0.3 gives 3, and because samples sit at
            // jTmp/stepNr the real spacing is 1/3 rather than 0.3.
            int stepNr = (int) (parametrisedVector[parametrisedVector.Length - 1] / stepSize);

            //calculate the knotvector
            double[] knotVector = calculateKnotVector(inputVector, parametrisedVector);

            // The knot vector depends on inputVector only through its length, so all coordinates
            // fitted by one constructor share the same knots and basis values; only this solve
            // differs between them.
            double[][] deBoorVector = calculateDeBoorPoints(parametrisedVector, knotVector, inputVector);
            
            switch (coordinate)
            {
                case xCoordinate:
                    deBoorXCoordinates = new double[deBoorVector.Length];
                    for (int i = 0; i < deBoorVector.Length; i++)
                    {
                        deBoorXCoordinates[i] = deBoorVector[i][0];
                    }
                    break;
                case yCoordinate:
                    deBoorYCoordinates = new double[deBoorVector.Length];
                    for (int i = 0; i < deBoorVector.Length; i++)
                    {
                        deBoorYCoordinates[i] = deBoorVector[i][0];
                    }
                    break;
                case zCoordinate:
                    deBoorZCoordinates = new double[deBoorVector.Length];
                    for (int i = 0; i < deBoorVector.Length; i++)
                    {
                        deBoorZCoordinates[i] = deBoorVector[i][0];
                    }
                    break;
            }

            double position = 0;
	        // An n-by-1 matrix, so each product below yields one column of sampled values.
	        Matrix deBoorMatrix = new Matrix(deBoorVector);
            // One row per sample; the size repeats the stepNr formula so that rows 0 through
            // stepNr fit.
            double[][] basisFunctionMatrix = new double[(int) (parametrisedVector[parametrisedVector.Length - 1] / stepSize) + 1][];
            double[][] basisFunctionDerivativeMatrix = null;
            double[][] basisFunctionSecondDerivativeMatrix = null;

            if (calcDerivatives)
            {
                basisFunctionDerivativeMatrix = new double[(int)(parametrisedVector[parametrisedVector.Length - 1] / stepSize) + 1][];
                basisFunctionSecondDerivativeMatrix = new double[(int)(parametrisedVector[parametrisedVector.Length - 1] / stepSize) + 1][];
            }
            for (int jTmp = 0; jTmp <= stepNr; jTmp++)
            {
                // Positions run from 0 to 1 inclusive, and the last one, exactly 1, takes the
                // end-parameter branch in calculateBSplineBasisfunction.
                position = jTmp / (double) stepNr;
                List<List<double>> BSplineBasisfunctionList = calculateBSplineBasisfunction(knotVector, position);
                List<double> tempVector = BSplineBasisfunctionList[order - 1];

                List<List<double>> BSplineBasisfunctionDerivativeList = null;
                List<double> tempVector2 = null;
                List<List<double>> BSplineBasisfunctionSecondDerivativeList = null;
                List<double> tempVector3 = null;

                if (calcDerivatives)
                {
                    // The derivative levels reuse the basis levels at this position, and the
                    // second-derivative levels reuse the derivative levels, so these calls must
                    // run in this order.
                    BSplineBasisfunctionDerivativeList = calculateBSplineBasisfunctionDerivative(knotVector, position, BSplineBasisfunctionList);
                    tempVector2 = BSplineBasisfunctionDerivativeList[order - 1];
                    
                    BSplineBasisfunctionSecondDerivativeList = calculateBSplineBasisfunctionSecondDerivative(knotVector, position, BSplineBasisfunctionDerivativeList);
                    tempVector3 = BSplineBasisfunctionSecondDerivativeList[order - 1];
                    basisFunctionDerivativeMatrix[jTmp] = new double[inputVector.Length];
                    basisFunctionSecondDerivativeMatrix[jTmp] = new double[inputVector.Length];
                } 
                
                // Rows are as wide as the number of de Boor values, so the product with
                // deBoorMatrix is defined.
                basisFunctionMatrix[jTmp] = new double[inputVector.Length];

                for (int kTmp = 0; kTmp < tempVector.Count; kTmp++)
                {                   
                    basisFunctionMatrix[jTmp][kTmp] = tempVector[kTmp];
                    if (calcDerivatives)
                    {
                        basisFunctionDerivativeMatrix[jTmp][kTmp] = tempVector2[kTmp];
                        basisFunctionSecondDerivativeMatrix[jTmp][kTmp] = tempVector3[kTmp];
                    }
                } 
            }
           
            Matrix basisFunction = new Matrix(basisFunctionMatrix);
            // Each row of the product is the sum of N_i(u)·D_i, which is the spline value at that
            // sample; the derivative products give r' and r'' the same way because the de Boor
            // values are constants.
            Matrix solution = basisFunction.times(deBoorMatrix);

            Matrix derivativeSolution = null;
            Matrix secondDerivativeSolution = null;
            if (calcDerivatives)
            {
                Matrix basisFunctionDerivative = new Matrix(basisFunctionDerivativeMatrix);
                derivativeSolution = basisFunctionDerivative.times(deBoorMatrix);
                Matrix basisFunctionSecondDerivative = new Matrix(basisFunctionSecondDerivativeMatrix);
                secondDerivativeSolution = basisFunctionSecondDerivative.times(deBoorMatrix);
            }
            // Copies the result column into the arrays of the chosen coordinate; the derivative
            // arrays are replaced only when calcDerivatives is set.
            switch (coordinate)
            {
                case xCoordinate:
                    xSplineCoordinates = new double[solution.getRowDimension()];
          
                    if (calcDerivatives)
                    {
                        xSplineDerivativeCoordinates = new double[derivativeSolution.getRowDimension()];
          
                        xSplineSecondDerivativeCoordinates = new double[secondDerivativeSolution.getRowDimension()];
                    }

                    for (int kTmp = 0; kTmp < solution.getRowDimension(); kTmp++)
                    {
                        xSplineCoordinates[kTmp] = solution.get(kTmp, 0);
                       
                        if (calcDerivatives)
                        {
                            xSplineDerivativeCoordinates[kTmp] = derivativeSolution.get(kTmp, 0);
                
                            xSplineSecondDerivativeCoordinates[kTmp] = secondDerivativeSolution.get(kTmp, 0);
                        }
                    }
                    break;
                case yCoordinate:
                    ySplineCoordinates = new double[solution.getRowDimension()];
                  
                    if (calcDerivatives)
                    {
                        ySplineDerivativeCoordinates = new double[derivativeSolution.getRowDimension()];
                      
                        ySplineSecondDerivativeCoordinates = new double[secondDerivativeSolution.getRowDimension()];
                    }

                    for (int kTmp = 0; kTmp < solution.getRowDimension(); kTmp++)
                    {
                        ySplineCoordinates[kTmp] = solution.get(kTmp, 0);
                        
                        if (calcDerivatives)
                        {
                            ySplineDerivativeCoordinates[kTmp] = derivativeSolution.get(kTmp, 0);
                         
                            ySplineSecondDerivativeCoordinates[kTmp] = secondDerivativeSolution.get(kTmp, 0);
                        }
                    }
                    break;
                case zCoordinate:
                    zSplineCoordinates = new double[solution.getRowDimension()];
                    if (calcDerivatives)
                    {
                        zSplineDerivativeCoordinates = new double[derivativeSolution.getRowDimension()];
                        zSplineSecondDerivativeCoordinates = new double[secondDerivativeSolution.getRowDimension()];
                    }
                    for (int kTmp = 0; kTmp < solution.getRowDimension(); kTmp++)
                    {
                        zSplineCoordinates[kTmp] = solution.get(kTmp, 0);
                        if (calcDerivatives)
                        {
                            zSplineDerivativeCoordinates[kTmp] = derivativeSolution.get(kTmp, 0);
                            zSplineSecondDerivativeCoordinates[kTmp] = secondDerivativeSolution.get(kTmp, 0);
                        }
                    }
                    break;
            }
        }             
        
        /// <summary>
        /// Approximates arc length by summing straight distances between consecutive samples of
        /// getSplinePointList, so it needs all three coordinates. The sum approaches the true
        /// length as stepSize gets smaller, and fewer than two samples give 0.
        /// </summary>
        public double calculateSplineLength()
        {
            List<DoublePoint3D> points = getSplinePointList();

            double length = 0;
            for (int i = 1; i < points.Count; i++)
            {
               length = length + Math.Abs(points[i].Distance(points[i - 1]));
            }
            return length;
        }

        /// <summary>
        /// The same sum using only x and y, for splines built by the 2D-vertex constructor.
        /// </summary>
        public double calculateSplineLength2D()
        {
            List<DoublePoint2D> points = getSpline2DPointList();

            double length = 0;
            for (int i = 1; i < points.Count; i++)
            {
                length = length + Math.Abs(points[i].Distance(points[i - 1]));
            }
            return length;
        }

        /// <summary>
        /// Builds a clamped knot vector of inputVector.Length + order entries by averaging. The
        /// first and last order knots repeat the first and last parameter, and each interior knot
        /// is the mean of order − 1 consecutive parameters. For parameters 0, 0.25, 0.5, 0.75, 1
        /// and order 4, the single interior knot is the mean of 0.25, 0.5 and 0.75, giving
        /// 0,0,0,0,0.5,1,1,1,1.
        /// </summary>
        public double[] calculateKnotVector(double[] inputVector, double[] parametrisedVector)
        {

            //number of knots specified in the tessis
            int numberOfKnots = inputVector.Length - 1 - order + 2;
            // numberOfKnots is n − order + 1, so the length is n + order. That leaves exactly n
            // basis functions of degree order − 1 and keeps the interpolation system square.
            double[] knotVector = new double[numberOfKnots + 2 * order - 1];

            for (int i = 0; i < order; i++)
            {
                knotVector[i] = parametrisedVector[0];
                knotVector[knotVector.Length - 1 - i] = parametrisedVector[inputVector.Length-1];
            }

            // Covers interior knots j = 1 to n − order; each mean uses order − 1 parameters, so
            // order must be at least 2.
            for (int j = 1; j <= inputVector.Length - 1 - order + 1; j++)
            {
                double temp = 0;
                for (int i = j; i <= j + order - 2; i++)
                {
                    temp += parametrisedVector[i];
                }
                knotVector[j + order - 1] = (1.0 / (order - 1)) * temp;
            }
            return knotVector;
        }

        /// <summary>
        /// Gives each vertex a parameter, placing the first at the lower bound and the last at the
        /// upper bound. The steps are equal, proportional to the distance between neighbours
        /// (chordal), or proportional to its square root (centripetal). For points (0,0,0),
        /// (3,0,0), (3,4,0), chordal steps 3 and 4 give 0, 3/7, 1, and centripetal steps √3 and 2
        /// give about 0, 0.464, 1.
        /// </summary>
        public double[] calculateParametrisation(List<DoublePoint3D> vertices, int lowerBoundParameter, int upperBoundParameter)
        {
            double[] parametrisedVector = new double[vertices.Count];

            //equidistant 
            if (interpolationType == INTERPOLATION_TYPE_Equidistant)
            {
                // Equal steps of (upper − lower)/(count − 1); for 5 vertices over [0, 1] each step
                // is 0.25.
                double tempPart = (double)(upperBoundParameter - lowerBoundParameter) / (vertices.Count - 1);
                for (int i = 0; i < vertices.Count; i++)
                {
                    parametrisedVector[i] = lowerBoundParameter + i * tempPart;
                }
            }    
            
            //chordal method
            else if (interpolationType == INTERPOLATION_TYPE_Chordal)
            {
                //calculate length of the graph
                double length = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    length += Math.Abs(vertices[i+1].Distance(vertices[i]));
                }
                double temp = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    if (i > 0)
                    {
                        //calculate part of vector [u_0 = 0, u_n = 1]
                        temp = Math.Abs(vertices[i].Distance(vertices[i-1])) / length * ( upperBoundParameter - lowerBoundParameter);              
                        parametrisedVector[i] = parametrisedVector[i-1] + temp;
                    }
                    else
                    {
                        parametrisedVector[i] = lowerBoundParameter;
                    }
                }
                // Set explicitly because the loop stops before the last vertex; it equals the sum
                // of all steps, up to rounding.
                parametrisedVector[parametrisedVector.Length-1] = upperBoundParameter;
            }

            //centripetal method
            else if (interpolationType == INTERPOLATION_TYPE_Centripetal)
            {
                //calculate length of the graph
                double length = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    // Taking square roots of the chord lengths reduces the influence of long
                    // segments compared with the chordal method.
                    length += Math.Sqrt(Math.Abs(vertices[i + 1].Distance(vertices[i])));
                }
                double temp = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    if (i > 0)
                    {
                        //calculate part of vector [u_0 = 0, u_n = 1]
                       
                        temp = Math.Sqrt(Math.Abs(vertices[i].Distance(vertices[i - 1]))) / length * (upperBoundParameter - lowerBoundParameter);
                        parametrisedVector[i] = parametrisedVector[i-1] + temp;
                    }
                    
                    else
                    {
                        parametrisedVector[i] = lowerBoundParameter;
                    }
                }
                parametrisedVector[parametrisedVector.Length-1] = upperBoundParameter;
            }

            else
            {
                // Any other interpolationType leaves every parameter at 0.
                Console.WriteLine("Choose Parametrisation");
            }

            return parametrisedVector;
        }

        /// <summary>
        /// The 2D counterpart with identical rules, used by the 2D-vertex constructor.
        /// </summary>
        public double[] calculateParametrisation(List<DoublePoint2D> vertices, int lowerBoundParameter, int upperBoundParameter)
        {
            double[] parametrisedVector = new double[vertices.Count];

            //equidistant 
            if (interpolationType == INTERPOLATION_TYPE_Equidistant)
            {
                double tempPart = (double)(upperBoundParameter - lowerBoundParameter) / (vertices.Count - 1);
                for (int i = 0; i < vertices.Count; i++)
                {
                    parametrisedVector[i] = lowerBoundParameter + i * tempPart;
                }
            }

            //chordal method
            else if (interpolationType == INTERPOLATION_TYPE_Chordal)
            {
                //calculate length of the graph
                double length = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    length += Math.Abs(vertices[i + 1].Distance(vertices[i]));
                }
                double temp = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    if (i > 0)
                    {
                        //calculate part of vector [u_0 = 0, u_n = 1]
                        temp = Math.Abs(vertices[i].Distance(vertices[i - 1])) / length * (upperBoundParameter - lowerBoundParameter);
                        parametrisedVector[i] = parametrisedVector[i - 1] + temp;
                    }
                    else
                    {
                        parametrisedVector[i] = lowerBoundParameter;
                    }
                }
                parametrisedVector[parametrisedVector.Length - 1] = upperBoundParameter;
            }

            //centripetal method
            else if (interpolationType == INTERPOLATION_TYPE_Centripetal)
            {
                //calculate length of the graph
                double length = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    length += Math.Sqrt(Math.Abs(vertices[i + 1].Distance(vertices[i])));
                }
                double temp = 0;
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    if (i > 0)
                    {
                        //calculate part of vector [u_0 = 0, u_n = 1]
                        temp = Math.Sqrt(Math.Abs(vertices[i].Distance(vertices[i - 1]))) / length * (upperBoundParameter - lowerBoundParameter);
                        parametrisedVector[i] = parametrisedVector[i - 1] + temp;
                    }

                    else
                    {
                        parametrisedVector[i] = lowerBoundParameter;
                    }
                }
                parametrisedVector[parametrisedVector.Length - 1] = upperBoundParameter;
            }

            else
            {
                Console.WriteLine("Choose Parametrisation");
            }

            return parametrisedVector;
        }

        /// <summary>
        /// Returns the point at parameter t in [0, 1] by interpolating linearly between the two
        /// neighbouring samples, whose spacing 1/(count − 1) equals 1/stepNr. With 5 samples, t =
        /// 0.375 gives 0.375/0.25 = 1.5, so k = 1 and beta = 0.5, the midpoint of samples 1 and 2.
        /// It needs x, y and z samples.
        /// </summary>
        public DoublePoint3D getPointOnSplineByLinearInterpolation(double t)
        {
            double timeLength = 1.0 / (xSplineCoordinates.Length - 1);
            int k = (int) (t / timeLength);
            double beta = (t / timeLength) - k;
            DoublePoint3D point1;
            // At t = 1, k equals the last index, where k + 1 would be out of range, so the last
            // sample is returned directly.
            if (k == xSplineCoordinates.Length - 1)
            {
                point1 = new DoublePoint3D(xSplineCoordinates[k], ySplineCoordinates[k], zSplineCoordinates[k]);
            }  
            else
            {
                point1 = new DoublePoint3D
                {
                    x = xSplineCoordinates[k] * (1 - beta) + beta * xSplineCoordinates[k + 1],
                    y = ySplineCoordinates[k] * (1 - beta) + beta * ySplineCoordinates[k + 1],
                    z = zSplineCoordinates[k] * (1 - beta) + beta * zSplineCoordinates[k + 1],
                };
            }
            return point1;
        }
    }
}
