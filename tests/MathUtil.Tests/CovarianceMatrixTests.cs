/*
 * Checks CovarianceMatrix3x3 on point sets worked by hand, fed in through AddAll, AddWeighted or a
 * given matrix. The expected numbers show three things: the sample covariance divides by the count
 * minus one, eigenvalues come largest first, and eigenvectors are compared by absolute dot product
 * because their sign is not fixed.
 */
using System;
using System.Collections.Generic;
using Geometry;
using Xunit;

namespace MathUtil.Tests
{
    public class CovarianceMatrixTests
    {
        [Fact]
        public void CovarianceMeanAndEigenDecompositionOfKnownPoints()
        {
            // Spread along (1,1,0) and (1,-1,0) about the mean (1,2,3): variances 16/3 and 4/3.
            CovarianceMatrix3x3 cov = new CovarianceMatrix3x3();
            cov.AddAll(new List<DoublePoint3D> {
                new DoublePoint3D(3, 4, 3), new DoublePoint3D(-1, 0, 3), new DoublePoint3D(2, 1, 3), new DoublePoint3D(0, 3, 3) });

            Check.Point(1, 2, 3, cov.GetMeanVector());
            // Deviations from the mean are (2,2,0), (-2,-2,0), (1,-1,0) and (-1,1,0). The xx sum
            // is 10 and the xy sum is 6, each divided by 3, so the eigenvalues are 10/3 ± 2.
            Check.Point(16.0 / 3, 4.0 / 3, 0, cov.GetEigenValueVector());
            Check.Point(4 / Math.Sqrt(3), 2 / Math.Sqrt(3), 0, cov.GetEigenValueSqrtVector());

            DoubleVector3D[] vectors = cov.GetEigenVectors();
            double r = Math.Sqrt(0.5);
            Assert.Equal(1, Math.Abs(vectors[0].Dot(new DoubleVector3D(r, r, 0))), 9);
            Assert.Equal(1, Math.Abs(vectors[1].Dot(new DoubleVector3D(r, -r, 0))), 9);
            Assert.Equal(1, Math.Abs(vectors[2].z), 9);

            // The eigen analysis works on its own copy of the matrix.
            double[,] mat = cov.GetMat();
            Assert.Equal(10.0 / 3, mat[0, 0], 9);
            Assert.Equal(2, mat[0, 1], 9);
            Assert.Equal(2, mat[1, 0], 9);
        }

        [Fact]
        public void WeightedAddCountsAPointAsOftenAsItsWeight()
        {
            CovarianceMatrix3x3 cov = new CovarianceMatrix3x3();
            cov.AddWeighted(new DoublePoint3D(1, 0, 0), 2);
            cov.AddWeighted(4, 0, 0, 1);
            Assert.Equal(3, cov.GetNrEntries());
            Assert.Equal(2, cov.GetMean()[0], 9);
            // The x deviations about mean 2 are -1 (weight 2) and 2, giving 1 + 1 + 4 = 6, divided
            // by 3 - 1 entries gives 3.
            Assert.Equal(3, cov.GetMat()[0, 0], 9);
        }

        [Fact]
        public void GivenMatrixIsReadFromItsUpperTriangle()
        {
            // The lower triangle is ignored; the upper one has eigenvalues 5, 3 and 1.
            CovarianceMatrix3x3 cov = new CovarianceMatrix3x3(new double[,] { { 2, 1, 0 }, { 99, 2, 0 }, { 99, 99, 5 } });
            // The block [[2,1],[1,2]] has eigenvalues 3 and 1, and the z entry 5 stands alone. So
            // index 1 belongs to the (1,1,0) direction.
            Check.Point(5, 3, 1, cov.GetEigenValueVector());
            Assert.Equal(1, Math.Abs(cov.GetEigenVectors()[1].Dot(new DoubleVector3D(Math.Sqrt(0.5), Math.Sqrt(0.5), 0))), 9);
        }

        [Fact]
        public void ProjectingOutAVectorRenewsTheEigenvalues()
        {
            CovarianceMatrix3x3 cov = new CovarianceMatrix3x3();
            cov.AddAll(new List<DoublePoint3D> {
                new DoublePoint3D(2, 0, 0), new DoublePoint3D(-2, 0, 0), new DoublePoint3D(0, 1, 0), new DoublePoint3D(0, -1, 0) });
            Check.Point(8.0 / 3, 2.0 / 3, 0, cov.GetEigenValueVector());

            cov.projectOutVectorFromMat(cov.GetEigenVectors()[0]);
            // Removing the x axis drops 8/3 and moves 2/3 to the front; the test expects the
            // eigenvalues to follow the changed matrix.
            Check.Point(2.0 / 3, 0, 0, cov.GetEigenValueVector());
        }
    }
}
