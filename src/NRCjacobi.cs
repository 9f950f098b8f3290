using System;

namespace MathUtil
{
    /// <summary>
    /// Eigenvalues and eigenvectors of a symmetric matrix by the cyclic Jacobi method. Only the
    /// diagonal and the upper triangle of the given matrix are read, and the matrix itself is not
    /// changed.
    /// </summary>
    public class NRCjacobi
    {
        private double[] eigenvalues;
        private double[][] eigenvectors;

        public NRCjacobi(double[,] mat)
        {
            int n = mat.GetLength(0);
            double[,] a = new double[n, n];
            double[,] v = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                v[i, i] = 1.0;
                for (int j = i; j < n; j++)
                {
                    a[i, j] = a[j, i] = mat[i, j];
                }
            }

            // Each rotation zeroes one off-diagonal pair; a sweep visits every pair once. The
            // off-diagonal part shrinks quadratically, so a few sweeps suffice.
            for (int sweep = 0; sweep < 50; sweep++)
            {
                bool rotated = false;
                for (int p = 0; p < n - 1; p++)
                {
                    for (int q = p + 1; q < n; q++)
                    {
                        // An entry too small to change either diagonal value counts as zero.
                        if (Math.Abs(a[p, q]) <= 1e-17 * (Math.Abs(a[p, p]) + Math.Abs(a[q, q])))
                        {
                            a[p, q] = a[q, p] = 0.0;
                            continue;
                        }
                        rotated = true;
                        // t = tan(phi) is the smaller root of t^2 + 2 theta t - 1 = 0.
                        double theta = (a[q, q] - a[p, p]) / (2.0 * a[p, q]);
                        double t = 1.0 / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1.0));
                        if (theta < 0.0)
                        {
                            t = -t;
                        }
                        double c = 1.0 / Math.Sqrt(t * t + 1.0);
                        double s = t * c;
                        for (int k = 0; k < n; k++)
                        {
                            double akp = a[k, p];
                            a[k, p] = c * akp - s * a[k, q];
                            a[k, q] = s * akp + c * a[k, q];
                            double vkp = v[k, p];
                            v[k, p] = c * vkp - s * v[k, q];
                            v[k, q] = s * vkp + c * v[k, q];
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double apk = a[p, k];
                            a[p, k] = c * apk - s * a[q, k];
                            a[q, k] = s * apk + c * a[q, k];
                        }
                        a[p, q] = a[q, p] = 0.0;
                    }
                }
                if (!rotated)
                {
                    break;
                }
            }

            // Sorted from the largest eigenvalue to the smallest; the eigenvectors are the
            // columns of v.
            int[] order = new int[n];
            double[] diagonal = new double[n];
            for (int i = 0; i < n; i++)
            {
                order[i] = i;
                diagonal[i] = -a[i, i];
            }
            Array.Sort(diagonal, order);
            eigenvalues = new double[n];
            eigenvectors = new double[n][];
            for (int i = 0; i < n; i++)
            {
                eigenvalues[i] = a[order[i], order[i]];
                eigenvectors[i] = new double[n];
                for (int k = 0; k < n; k++)
                {
                    eigenvectors[i][k] = v[k, order[i]];
                }
            }
        }

        /// <summary>
        /// Sorted from largest to smallest.
        /// </summary>
        public double[] getEigenvalues()
        {
            return eigenvalues;
        }

        /// <summary>
        /// Row i is the unit eigenvector of eigenvalue i.
        /// </summary>
        public double[][] getEigenvectors()
        {
            return eigenvectors;
        }

        /// <summary>
        /// Square roots of the eigenvalues. A slightly negative eigenvalue left by rounding counts
        /// as zero.
        /// </summary>
        public double[] getEigenvaluesSqrt()
        {
            double[] sqrt = new double[eigenvalues.Length];
            for (int i = 0; i < eigenvalues.Length; i++)
            {
                sqrt[i] = Math.Sqrt(Math.Max(0.0, eigenvalues[i]));
            }
            return sqrt;
        }

        public string toString()
        {
            string res = "";
            for (int i = 0; i < eigenvalues.Length; i++)
            {
                res += "eigenvalue " + eigenvalues[i] + ": (" + string.Join(", ", eigenvectors[i]) + ")\n";
            }
            return res;
        }
    }
}
