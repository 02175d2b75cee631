namespace Selvera.Destiny.LchConversion.MathUtils
{
    /// <summary>
    /// Math computations that involve matrices.
    /// </summary>
    public static class MatrixMath
    {
        /// <summary>
        /// Computes the dot product of two vectors.
        /// </summary>
        /// <param name="self">
        /// The first vector, represented as an array.
        /// </param>
        /// <param name="vector">
        /// The second vector, represented as an array.
        /// The length of the first vector has to be the same as the length
        /// of the second vector.
        /// </param>
        /// <returns>
        /// The value of the dot product.
        /// </returns>
        public static double DotProduct(this double[] self, double[] vector)
        {
            double result = 0;

            for (int i = 0, length = self.Length; i < length; ++i)
            {
                result += self[i] * vector[i];
            }

            return result;
        }

        /// <summary>
        /// Computes the dot product of a matrix (2D array) and a vector (1D array).
        /// </summary>
        /// <param name="self">
        /// The 2D array that represents the matrix.
        /// </param>
        /// <param name="vector">
        /// The vector.
        /// The length of the vector has to be the same as the column number of the 2D array.
        /// </param>
        /// <returns>
        /// An array representing a vector that is the dot product of the matrix and the array.
        /// </returns>
        public static double[] DotProduct(this double[,] self, double[] vector)
        {
            if (self.GetLength(1) != vector.GetLength(0))
            {
                throw new System.ArgumentException();
            }

            int length = self.GetLength(1);

            int height = self.GetLength(0);

            double[] result = new double[height];

            for (int row = 0; row < height; ++row)
            {
                double total = 0;

                for (int i = 0; i < length; ++i)
                {
                    total += self[row, i] * vector[i];
                }

                result[row] = total;
            }

            return result;
        }

        /// <summary>
        /// Computes the dot product of two matrices. That is, it performs standard matrix
        /// multiplication of the 2D arrays.
        /// </summary>
        /// <param name="self">
        /// The first matrix represented by its 2D array.
        /// </param>
        /// <param name="matrix">
        /// The second matrix represented by its 2D array.
        /// The column number of the first matrix has to be the same as the row number
        /// of the second matrix.
        /// </param>
        /// <returns>
        /// A new two dimensional array.
        /// </returns>
        public static double[,] DotProduct(this double[,] self, double[,] matrix)
        {
            if (self.GetLength(1) != matrix.GetLength(0))
            {
                throw new System.ArgumentException();
            }

            int columnCount = self.GetLength(1);
            int rowCount = self.GetLength(0);
            int matrixColumnCount = matrix.GetLength(1);

            double[,] result = new double[rowCount, matrixColumnCount];

            for (int row = 0; row < rowCount; ++row)
            {
                for (int column = 0; column < matrixColumnCount; ++column)
                {
                    double total = 0;

                    for (int i = 0; i < columnCount; ++i)
                    {
                        total += self[row, i] * matrix[i, column];
                    }

                    result[row, column] = total;
                }
            }

            return result;
        }
    }
}
