/*
 * Converts a raw measurement into one reflectance value per network in the profile. Each channel
 * is scaled by master white over calibration white, then a 1 is appended and the row vector is
 * multiplied by the coefficient matrix. Each network min-max scales that result to [-1, 1], runs
 * one tansig hidden layer and a linear output, and maps the single output back to its target
 * range.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Linq;
    using DALMELIO.LinearAlgebra;
    public static class WolverineApplyColorProfile
    {
        public static float[] RawToReflectance(
            WolverineProfile wolverineProfile,
            float[] rawMeasurement,
            float[] calibWhite,
            float[] masterWhite
            )
        {
            // Zip stops at the shorter array, so unmatched channels are dropped.
            var whiteCorrection = masterWhite.Zip(calibWhite, (m, c) => m / c).ToList();
            var correctedRaw= rawMeasurement.Zip(whiteCorrection, (r, w) => ((float)r) * w).ToList();
            // The appended 1 lets the matrix's last row add a constant offset.
            var raw0= correctedRaw.Append(1f).ToArray().CreateRectangularArray().Transpose();

            var raw1 = ArrayExtensions.Flatten(Matrix.Product(raw0, wolverineProfile.Coefficients.Matrix)).Select(x => (float)x).ToArray();

            var outputs = wolverineProfile.ANNParams.Select((currentANN, i) =>
            {
                var xd = WolverineMath.applyNorm(raw1, currentANN.MaxTraining, currentANN.MinTraining, 1f, -1f);
                var hiddenLayer = Matrix.Apply(Matrix.Add(Matrix.Product(currentANN.IW, xd), currentANN.B1.CreateRectangularArray()), WolverineMath.tansig1);
                return WolverineMath.reverseNorm(Matrix.Add(Matrix.Product(currentANN.LW.CreateRectangularArray().Transpose(), hiddenLayer), currentANN.B2.CreateRectangularArray())[0, 0],currentANN.MaxTarget[0], currentANN.MinTarget[0],1f,-1f);
            });
           return outputs.ToArray();
        }
    }

    static class WolverineMath
    {
        internal static float[,] applyNorm(float[] input, float[] xmax, float[] xmin, float ymax, float ymin)
        {
            // With ymax 1 and ymin -1, x=5 in [0, 10] maps to 0.
            return input.Select((x, i) => ((ymax - ymin) * (x - xmin[i])) / (xmax[i] - xmin[i]) + ymin).ToArray().CreateRectangularArray();
        }

        internal static float reverseNorm(float y, float xmax, float xmin, float ymax, float ymin)
        {
            return ((xmax - xmin) * (y - ymin)) / (ymax - ymin) + xmin;
        }

        internal static float tansig1(float n)
        {
            // Equals tanh(n), computed in double.
            return (float)((2 / (1 + Math.Exp(-2d * (double)n))) - 1);
        }
    }
}
