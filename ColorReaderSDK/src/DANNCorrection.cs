using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    // The ApplyDANNCorrection Method will apply DANN Correction to the data input.
    internal static class DANNCorrection
    {
        private static float ymax = 1;
        private static float ymin = -1;

        // This Method will normalize the data input based on the calculated minTraining, maxTraining, maxTarget, minTarget values
        private static float[] applyNorm(float[] input, float[] MinTraining, float[] MaxTraining)
        {
            // Create the Result Array with the same size as the input
            float[] result = new float[input.Length];

            // The DANN correction method pertains only to the ASIC L, a, and b values, so we iterate three times using the index as internal identifiers
            for (int i = 0; i < 3; i++)
            {
                // We then normalize the L, a, or b value we currently have in the input array based on the training values that were set
                result[i] = (ymax - ymin) * (input[i] - MinTraining[i]) / (MaxTraining[i] - MinTraining[i]) + ymin;
            }

            // Finally we return the result
            return result;
        }

        //This Method will denormalize the normalized data input based on the calculated minTraining, maxTraining, maxTarget, minTarget values.
        private static float[] reverseNorm(float[] input, float[] MaxTarget, float[] MinTarget)
        {
            // Create the Result Array with the same size as the input
            float[] result = new float[input.Length];

            // The DANN correction method pertains only to the ASIC L, a, and b values, so we iterate three times using the index as internal identifiers
            for (int i = 0; i < 3; i++)
            {
                // We then denormalize the L, a, or b value we currently have in the input array based on the target values that were set
                result[i] = (MaxTarget[i] - MinTarget[i]) * (input[i] - ymin) / (ymax - ymin) + MinTarget[i];
            }

            // Finally we return the result
            return result;
        }

        private static float[] CalculateNormalizedOutput(float[] B1, float[,] IW, float[] B2, float[,] LW, float[] inputNorm)
        {
            // Create the Output of size 3 and hidden layers of size 3x20. 
            float[] output = new float[3];
            float[,] hiddenLayers = new float[3, 20];
    
            // Calculate Normalized output
            float[] input = new float[20];

            for (int j = 0; j < 20; j++)
            {
                input[j] = B1[j];
                for (int k = 0; k < 3; k++)
                {
                    input[j] += IW[j, k] * inputNorm[k];
                    hiddenLayers[k, j] = LW[j, k];
                }
                input[j] = (float)(2.0 / (1.0 + System.Math.Exp(-2.0 * input[j])) - 1);
            }

            for (int i = 0; i < 3; i++)
            {
                output[i] = B2[i];
                for (int j = 0; j < 20; j++)
                {
                    output[i] += hiddenLayers[i, j] * input[j];
                }
            }

            return output;
        }

        internal static IEnumerable<Point> ConvertToPoints(float[,] points, byte numPoints)
        {
            for (byte i = 0; i < numPoints; i++)
            {
                yield return new Point() { X = points[i, 0], Y = points[i, 1] };
            }
        }

        internal static float[] ApplyDANNCorrection(float[] input, IDANNCoefficients coefficients)
        {
            // In the case that the the ASIC has invalid coefficients, the user should recieve the same output
            if (coefficients == null)
                return input;

            // Check if the input file is between the polygons Lab, Lbk, and ab.  If so, the DANN Correction method will be applied  
            if (IsInPolygon(new Point() { X = input[0], Y = input[1] }, ConvertToPoints(coefficients.Polygon_La, coefficients.Polygon_La_Length)) &&
                IsInPolygon(new Point() { X = input[0], Y = input[2] }, ConvertToPoints(coefficients.Polygon_Lb, coefficients.Polygon_Lb_Length)) &&
                IsInPolygon(new Point() { X = input[1], Y = input[2] }, ConvertToPoints(coefficients.Polygon_ab, coefficients.Polygon_ab_Length)))
            {
                //Value will be normalized to fit between 1 and -1
                float[] Normalized = applyNorm(input, coefficients.MinTraining, coefficients.MaxTraining);

                // The Output Calculated from the network and the normalized value will
                // be denormalized based on the target values
                return reverseNorm(CalculateNormalizedOutput(coefficients.B1, coefficients.IW, coefficients.B2, coefficients.LW, Normalized), coefficients.MaxTarget, coefficients.MinTarget);
            }

            return input;        
        }


        internal class Point
        {
            public float X { get; set; }

            public float Y { get; set; }
        }



        internal static bool IsInPolygon(Point point, IEnumerable<Point> polygon)
        {
            bool result = false;

            Point j = polygon.Last();

            foreach (Point i in polygon)
            {
                if (i.X == point.X && i.Y == point.Y) return true;

                if (i.Y == j.Y)
                {
                    if (point.Y == j.Y && (j.X <= point.X && point.X <= i.X)) return true;
                }
                else if ((i.Y < point.Y && j.Y >= point.Y) || (j.Y < point.Y && i.Y >= point.Y))
                {
                    if (i.X + (point.Y - i.Y) / (j.Y - i.Y) * (j.X - i.X) <= point.X) result = !result;
                }
                j = i;
            }

            return result;
        }
    }
}
