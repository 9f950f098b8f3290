using System;

namespace MathUtil
{
    /// <summary>
    /// Dense matrix of doubles, stored as an array of rows.
    /// </summary>
    public class Matrix
    {
        private double[][] A;
        private int rows;
        private int cols;

        public Matrix(int rows, int cols)
        {
            this.rows = rows;
            this.cols = cols;
            A = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                A[i] = new double[cols];
            }
        }

        /// <summary>
        /// Uses the given rows, without copying them. Every row must have the same length.
        /// </summary>
        public Matrix(double[][] A)
        {
            this.A = A;
            rows = A.Length;
            cols = A[0].Length;
        }

        public double get(int i, int j)
        {
            return A[i][j];
        }

        public void set(int i, int j, double v)
        {
            A[i][j] = v;
        }

        /// <summary>
        /// The rows themselves, not a copy.
        /// </summary>
        public double[][] getArray()
        {
            return A;
        }

        public int getRowDimension()
        {
            return rows;
        }

        /// <summary>
        /// The block of rows r0..r1 and columns c0..c1, bounds included.
        /// </summary>
        public Matrix getMatrix(int r0, int r1, int c0, int c1)
        {
            Matrix X = new Matrix(r1 - r0 + 1, c1 - c0 + 1);
            for (int i = r0; i <= r1; i++)
            {
                for (int j = c0; j <= c1; j++)
                {
                    X.A[i - r0][j - c0] = A[i][j];
                }
            }
            return X;
        }

        public Matrix transpose()
        {
            Matrix X = new Matrix(cols, rows);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    X.A[j][i] = A[i][j];
                }
            }
            return X;
        }

        public Matrix times(Matrix B)
        {
            Matrix X = new Matrix(rows, B.cols);
            for (int i = 0; i < rows; i++)
            {
                for (int k = 0; k < cols; k++)
                {
                    for (int j = 0; j < B.cols; j++)
                    {
                        X.A[i][j] += A[i][k] * B.A[k][j];
                    }
                }
            }
            return X;
        }

        /// <summary>
        /// Solves this * X = B for a square matrix, by LU decomposition with partial pivoting.
        /// Neither matrix is changed. Throws MatrixSingularException when a pivot is zero.
        /// </summary>
        public Matrix solve(Matrix B)
        {
            double[][] LU = new double[rows][];
            double[][] X = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                LU[i] = (double[])A[i].Clone();
                X[i] = (double[])B.A[i].Clone();
            }

            for (int k = 0; k < rows; k++)
            {
                int p = k;
                for (int i = k + 1; i < rows; i++)
                {
                    if (Math.Abs(LU[i][k]) > Math.Abs(LU[p][k]))
                    {
                        p = i;
                    }
                }
                if (LU[p][k] == 0.0)
                {
                    throw new MatrixSingularException();
                }
                double[] row = LU[p]; LU[p] = LU[k]; LU[k] = row;
                row = X[p]; X[p] = X[k]; X[k] = row;

                for (int i = k + 1; i < rows; i++)
                {
                    double factor = LU[i][k] / LU[k][k];
                    for (int j = k; j < rows; j++)
                    {
                        LU[i][j] -= factor * LU[k][j];
                    }
                    for (int j = 0; j < B.cols; j++)
                    {
                        X[i][j] -= factor * X[k][j];
                    }
                }
            }

            for (int k = rows - 1; k >= 0; k--)
            {
                for (int j = 0; j < B.cols; j++)
                {
                    for (int i = k + 1; i < rows; i++)
                    {
                        X[k][j] -= LU[k][i] * X[i][j];
                    }
                    X[k][j] /= LU[k][k];
                }
            }
            return new Matrix(X);
        }

        /// <summary>
        /// With more rows than columns this is the least squares inverse (A^T A)^-1 A^T.
        /// </summary>
        public Matrix inverse()
        {
            if (rows != cols)
            {
                Matrix T = transpose();
                return T.times(this).inverse().times(T);
            }
            Matrix I = new Matrix(rows, rows);
            for (int i = 0; i < rows; i++)
            {
                I.A[i][i] = 1.0;
            }
            return solve(I);
        }
    }
}
