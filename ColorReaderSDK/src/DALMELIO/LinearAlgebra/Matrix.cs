using System;

namespace DALMELIO.LinearAlgebra
{
    /// <summary>
    /// Matrix operations on [row, column] arrays, as the ANN smoothing and colour profile code calls them.
    /// </summary>
    public static class Matrix
    {
        public static float[,] Transpose(float[,] a)
        {
            float[,] result = new float[a.GetLength(1), a.GetLength(0)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    result[j, i] = a[i, j];
            return result;
        }

        public static float[,] Product(float[,] a, float[,] b)
        {
            if (a.GetLength(1) != b.GetLength(0))
                throw new ArgumentException("Matrix dimensions do not agree");
            float[,] result = new float[a.GetLength(0), b.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < b.GetLength(1); j++)
                {
                    double sum = 0;
                    for (int k = 0; k < a.GetLength(1); k++)
                        sum += a[i, k] * b[k, j];
                    result[i, j] = (float)sum;
                }
            return result;
        }

        public static float[,] Add(float[,] a, float[,] b)
        {
            if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
                throw new ArgumentException("Matrix dimensions do not agree");
            float[,] result = new float[a.GetLength(0), a.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    result[i, j] = a[i, j] + b[i, j];
            return result;
        }

        public static float[,] Apply(float[,] a, Func<float, float> function)
        {
            float[,] result = new float[a.GetLength(0), a.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    result[i, j] = function(a[i, j]);
            return result;
        }

        public static float[,] ToSingle(double[,] a)
        {
            float[,] result = new float[a.GetLength(0), a.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    result[i, j] = (float)a[i, j];
            return result;
        }
    }
}
