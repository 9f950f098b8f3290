using System;

namespace MathUtil
{
    /// <summary>
    /// Thrown by Matrix.solve and Matrix.inverse when the matrix is singular.
    /// </summary>
    public class MatrixSingularException : Exception
    {
        public MatrixSingularException() : base("Matrix is singular.")
        {
        }
    }
}
