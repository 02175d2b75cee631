/*
 * Smooths a spectrum only when needed. A four-layer model first scores whether smoothing is
 * needed. If it is, a separate model for each point recomputes that value from the whole spectrum,
 * and a 1-2-1 weighted average finishes the interior points.
 */
using System.Linq;
using DALMELIO.LinearAlgebra;

namespace ColorReaderSDK
{
    public static class WolverineCurveSmooth
    {
        internal static bool IsSmoothingNecessary(float smoothThreshold, ANNSmoothingNeeded annSmoothNeeded, float[] spectral)
        {
            // applyNorm receives the training maxima and minima with bounds 1 and −1; reverseNorm
            // below uses the same bounds for the target range.
            var inputNorm = WolverineMath.applyNorm(spectral, annSmoothNeeded.MaxTraining, annSmoothNeeded.MinTraining, 1.0f, -1.0f);

            var tansig1 = Matrix.Apply(Matrix.Add(Matrix.Product(annSmoothNeeded.IW1, inputNorm), Matrix.Transpose(annSmoothNeeded.B1)), WolverineMath.tansig1);
            var tansig2 = Matrix.Apply(Matrix.Add(Matrix.Product(annSmoothNeeded.LW2, tansig1), Matrix.Transpose(annSmoothNeeded.B2)), WolverineMath.tansig1);
            var tansig3 = Matrix.Apply(Matrix.Add(Matrix.Product(annSmoothNeeded.LW3, tansig2), Matrix.Transpose(annSmoothNeeded.B3)), WolverineMath.tansig1);
            var pureMax = Matrix.Add(Matrix.Product(annSmoothNeeded.LW4, tansig3), Matrix.Transpose(annSmoothNeeded.B4));

            // Only the first output element is used, and smoothing is needed only when it is
            // strictly above the threshold.
            return (WolverineMath.reverseNorm(pureMax[0, 0], annSmoothNeeded.MaxTarget[0], annSmoothNeeded.MinTarget[0], 1.0f, -1.0f) > smoothThreshold);
        }

        public static float[] Smooth(SmoothingProfile smoothingProfile, float[] input)
        {
            // Returns the caller's own array, not a copy, when the point count differs from the
            // number of per-point models or when smoothing is judged unnecessary.
            if (input.Length != smoothingProfile.ANNSmoothParams.Length)
                return input;
            if (!IsSmoothingNecessary(smoothingProfile.SmoothThreshold, smoothingProfile.ANNSmoothingNeededParam, input))
                return input;
            // Point i uses model i but feeds it the whole input, so each output depends on every
            // input value.
            var smoothedOutputs = input.Select((w, i) =>
            {
                var param = smoothingProfile.ANNSmoothParams[i];
                var inputNorm = WolverineMath.applyNorm(input, param.MaxTraining, param.MinTraining, 1.0f, -1.0f);
                var tansig = Matrix.Apply(Matrix.Add(Matrix.Product(param.IW, inputNorm), param.B1.CreateRectangularArray()), WolverineMath.tansig1);
                var pureOutput = Matrix.Add(Matrix.Product(param.LW.CreateRectangularArray().Transpose(), tansig), param.B2.CreateRectangularArray());
                return WolverineMath.reverseNorm(pureOutput[0, 0], param.MaxTarget[0], param.MinTarget[0], 1.0f, -1.0f);
            }).ToArray();
            // The copy makes the averaging below read the unaveraged neighbours rather than values
            // it has already replaced.
            float[] postProcessSmoothedOutputs = smoothedOutputs.ToArray();
            for (int i = 1; i < smoothedOutputs.Length - 1; ++i)
            {
                // Weights are 1/4, 1/2 and 1/4: neighbours 4, 8 and 4 give 1 + 4 + 1 = 6. The
                // first and last points stay as the models produced them.
                postProcessSmoothedOutputs[i] = (smoothedOutputs[i - 1] * 1.0f / 4.0f + smoothedOutputs[i] * 2.0f / 4.0f + smoothedOutputs[i + 1] * 1.0f / 4.0f);
            }

            return postProcessSmoothedOutputs;
        }
    }
}
