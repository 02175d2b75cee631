/*
 * Fits a least-squares polynomial to paired samples and evaluates it at new points. The
 * constructor builds a matrix whose row i holds 1, x[i], x[i]², and so on. It forms the normal
 * equations Zᵀ·Z·c = Zᵀ·y and solves them with the LU decomposition. It stores c in Coeff, lowest
 * power first, and Fit reuses that order.
 */
using System;
using System.Linq;

namespace DALMELIO.LinearAlgebra
{
    /// <summary>
    /// Polynomial fit using LU decomposition
    /// Coefficients are accessible through Coeff property
    /// Fit(X) can be used to simulate function values with calculated Coefficients for given X argument
    /// </summary>
    internal class PolyFit
    {
        public double[] Coeff { get; private set; }

        public PolyFit(double[] x, double[] y, int order)
        {
            // order is reassigned to the column count, so asking for order 2 gives 3 columns: 1,
            // x, x².
            var Z = new double[x.Count(), order = order + 1];
            var Y = new double[x.Count(), 1];
            if (x.Length != y.Length)
            { throw new ArgumentException("x and y array lengths do not match!"); }
            for (int i = 0; i < y.Count(); i++) { Y[i, 0] = y[i]; }
            for (int i = 0; i < x.Count(); i++)
            {
                var pow = 1.0;
                // pow starts at x⁰ and is multiplied once per column, so x = 3 fills 1, 3, 9.
                for (int j = 0; j < order; j++)
                {
                    Z[i, j] = pow;
                    pow *= x[i];
                }
            }
            var Zt = Matrix.Transpose(Z);
            var A = Matrix.Product(Zt, Z);
            var B = Matrix.Product(Zt, Y);
            var lu = new LUDecomposition(A);
            Coeff = lu.Solve(B).GetColumn(0).ToArray();
        }
        public double[] Fit(double[] x)
        {
            var F = new double[x.Length];
            var i = 0;
            foreach (var pt in x)
            {
                var pow = 1.0;
                foreach (var a in Coeff)
                {
                    // F starts at zero, and each point sums Coeff[k]·xᵏ; an empty x returns an
                    // empty array.
                    F[i] += a * pow;
                    pow *= pt;
                }
                i++;
            }
            return F;
        }
    }
}
