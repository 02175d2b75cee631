/*
 * Converts device readings into a ColorimetricOutput through a fixed chain. Spectral reflectance
 * is integrated against the chosen illuminant-observer table into XYZ, and XYZ becomes L*a*b*
 * relative to that table's white point. Only the D65_10 result gets the DANN correction. The
 * L*a*b* is then turned back into XYZ and again into L*a*b*, C* and h. Each entry point hands its
 * result to the next, so spectral input passes through all three, and the reported XYZ always
 * comes from the final L*a*b*. The helpers implement the CIE formulas, including their linear
 * segment near black.
 */
using System;

namespace ColorReaderSDK
{
    internal static class Calculations
    {
        /// <summary>
        /// The round trip through XYZ fills in C*, h and the XYZ fields; the output timestamp is
        /// taken now, not from lab.
        /// </summary>
        internal static ColorimetricOutput LABToColorimetricOutput(ILAB lab, eIlluminantObserver illuminantObserver)
        {
            Illuminant illuminant = IlluminantManager.GetIlluminantObserver(illuminantObserver);
            XYZxy extractedxyz = GetXYZFromLab(lab.L, lab.a, lab.b, illuminant.TvSum);
            CIELabCh reCalculatedLab = GetCieLab(extractedxyz, illuminant.TvSum);
            return new ColorimetricOutput()
            {
                L = reCalculatedLab.L,
                a = reCalculatedLab.a,
                b = reCalculatedLab.b,
                C = reCalculatedLab.C,
                h = reCalculatedLab.h,
                X = extractedxyz.X,
                Y = extractedxyz.Y,
                Z = extractedxyz.Z,
                IlluminantObserver = illuminantObserver,
                TimeStampUTC = DateTime.UtcNow
            };
        }

        internal static ColorimetricOutput XYZToColorimetricOutput(IXYZ xyz, eIlluminantObserver illuminantObserver, IDANNCoefficients dannCoefficients)
        {
            Illuminant illuminant = IlluminantManager.GetIlluminantObserver(illuminantObserver);
            CIELabCh raw = GetCieLab(new XYZxy
            {
                X = xyz.X,
                Y = xyz.Y,
                Z = xyz.Z
            }, illuminant.TvSum);
            // The correction applies only to D65_10; other illuminant-observer choices keep the
            // raw values.
            float[] corrLAB = 
                (illuminantObserver == eIlluminantObserver.D65_10Deg) ? 
                DANNCorrection.ApplyDANNCorrection(new float[] { raw.L, raw.a, raw.b }, dannCoefficients) : 
                new float[] { raw.L, raw.a, raw.b };
            // The corrected values enter the L*a*b* path as new LABData, so the XYZ reported is
            // recomputed from them rather than copied from the input xyz.
            return LABToColorimetricOutput(new LABData(corrLAB[0], corrLAB[1], corrLAB[2], DateTime.UtcNow), illuminantObserver);
        }

        internal static ColorimetricOutput SpectralToColorimetricOutput(float[] spectral, eIlluminantObserver illuminantObserver, IDANNCoefficients dannCoefficients)
        {
            // spectral is read as 31 samples from 400 to 700 nm in 10 nm steps, so it needs at
            // least 31 elements.
            ReflectanceData refl = new ReflectanceData();
            refl.StartingWaveLength = 400;
            refl.StepOfWaveLength = 10;
            refl.NumberOfPoints = 31;
            refl.RefData = spectral;

            Illuminant illuminant = IlluminantManager.GetIlluminantObserver(illuminantObserver);
            XYZxy raw = ReflectToXYZ(refl, illuminant);
            return XYZToColorimetricOutput(new XYZData(raw.X, raw.Y, raw.Z, DateTime.UtcNow), illuminantObserver, dannCoefficients);
        }

        #region Helper functions

        //reflect to XYZ calculation
        internal static XYZxy ReflectToXYZ(ReflectanceData refl, Illuminant illum)
        {
            // i1 indexes the illuminant tables and i2 the reflectance; both are assumed to use the
            // illuminant's wavelength step. Table weights outside the reflectance range are folded
            // into its first and last samples.
            int i1 = 0, i2 = 0, numPoints = refl.NumberOfPoints;
            XYZxy xyz = new XYZxy();
            // Example with an illuminant table from 360 to 780 nm (43 points) and a 400 to 700 nm
            // reading: i1 = 4, weights 0 to 4 are summed and multiplied by RefData[0], then i1 =
            // 5, i2 = 1 and numPoints = 30.
            if (refl.StartingWaveLength > illum.StartingWaveLength)
            {
                i1 = (refl.StartingWaveLength - illum.StartingWaveLength) / illum.StepOfWaveLength;
                float x = 0.0f, y = 0.0f, z = 0.0f;
                x = illum.XValues[i1];
                y = illum.YValues[i1];
                z = illum.ZValues[i1];
                for (int i = 0; i < i1; i++)
                {
                    x += illum.XValues[i];
                    y += illum.YValues[i];
                    z += illum.ZValues[i];
                }
                xyz.X += x * refl.RefData[0];
                xyz.Y += y * refl.RefData[0];
                xyz.Z += z * refl.RefData[0];
                i1++;
                i2 = 1;
                numPoints = refl.NumberOfPoints - 1;
            }
            else if (refl.StartingWaveLength < illum.StartingWaveLength)
            {
                // A reflectance that starts earlier skips its leading samples: an illuminant start
                // of 400 with reflectance from 380 gives i2 = 2.
                i2 = (illum.StartingWaveLength - refl.StartingWaveLength) / illum.StepOfWaveLength;
                numPoints = refl.NumberOfPoints - i2;
            }
            int endWaveLengthOfIlluminant = illum.StartingWaveLength + illum.StepOfWaveLength * (illum.NumberOfPoints - 1);
            int endWaveLengthOfReflect = refl.StartingWaveLength + refl.StepOfWaveLength * (refl.NumberOfPoints - 1);
            // Continuing the example: 780 > 700, so weights from index 34 (700 nm) to 42 multiply
            // RefData[30], numPoints drops to 29, and the main loop pairs illuminant indices 5 to
            // 33 with RefData[1] to RefData[29].
            if (endWaveLengthOfIlluminant > endWaveLengthOfReflect)
            {
                float x = 0.0f, y = 0.0f, z = 0.0f;
                for (int i = i1 + numPoints - 1; i < illum.NumberOfPoints; i++)
                {
                    x += illum.XValues[i];
                    y += illum.YValues[i];
                    z += illum.ZValues[i];
                }
                xyz.X += x * refl.RefData[refl.NumberOfPoints - 1];
                xyz.Y += y * refl.RefData[refl.NumberOfPoints - 1];
                xyz.Z += z * refl.RefData[refl.NumberOfPoints - 1];
                numPoints--;
            }
            for (int i = 0; i < numPoints; ++i)
            {
                xyz.X += illum.XValues[i1 + i] * refl.RefData[i2 + i];
                xyz.Y += illum.YValues[i1 + i] * refl.RefData[i2 + i];
                xyz.Z += illum.ZValues[i1 + i] * refl.RefData[i2 + i];
            }
            xyz.X /= 100;
            xyz.Y /= 100;
            xyz.Z /= 100;
            float sum = xyz.X + xyz.Y + xyz.Z;
            // Chromaticity x and y are set to zero when the sum is near zero, which avoids
            // division by zero for a black reading.
            if (Math.Abs(sum) <= 0.0000001f)
                xyz.x = xyz.y = 0.0f;
            else
            {
                xyz.x = xyz.X / sum;
                xyz.y = xyz.Y / sum;
            }
            return xyz;
        }

        /// <summary>
        /// Inverse of GetCieLab against the white point TvSum. f is 16/116, and 7.99953624 and
        /// 0.20689303 are the L* and f-value breakpoints where the cube segment meets the linear
        /// one. Example: L = 50 gives fy = 66/116 ≈ 0.569 and Y ≈ 0.184 × TvSum.Y.
        /// </summary>
        internal static XYZxy GetXYZFromLab(float L, float a, float b, XYZxy TvSum)
        {
            XYZxy xyz = new XYZxy();
            float f = 0.13793103f; //16/116
            float fy;
            if (L <= 7.99953624)
            {
                xyz.Y = L * TvSum.Y / 903.29f; //Y = Lab.L * Tv sum.Y / 903.29
                fy = 7.787f * xyz.Y / TvSum.Y + f;
            }
            else
            {
                xyz.Y = (float)(TvSum.Y * System.Math.Pow((L + 16f) / 116f, 3)); //Y = Tv sum.Y * ((Lab.L + 16) / 116)^3
                fy = (L + 16.0f) / 116.0f;
            }
            //X
            float tmp = (float)((a) / 500 + fy);
            if (tmp > 0.20689303)
                xyz.X = (float)(TvSum.X * System.Math.Pow(tmp, 3));     //X = Tv sum.X * ((Lab.a / 500 + fy)^3)
            else
                xyz.X = TvSum.X * (tmp - f) / 7.787f;   //X = Tv sum.X * ((Lab.a / 500 + fy) - cie.f) / 7.787f
            //Z
            tmp = (float)(fy - (b) / 200);
            if (tmp > 0.20689303)
                xyz.Z = (float)(TvSum.Z * System.Math.Pow(tmp, 3)); //Z = Tv sum.Z * ((fy - Lab.b / 200)^3)
            else
                xyz.Z = (TvSum.Z * (tmp - f) / 7.787f);  //Z = Tv sum.Z * ((fy - Lab.b / 200) - cie.f) / 7.787f
            return xyz;
        }

        /// <summary>
        /// Forward CIE conversion: each ratio to the white point uses a cube root above 0.008856
        /// and the linear form 7.7867·t + 16/116 below it, so a and b choose a branch separately
        /// for each of their two ratios. Ratios of exactly 1 give L = 100 and a = b = 0.
        /// </summary>
        internal static CIELabCh GetCieLab(XYZxy xyz, XYZxy TvSum)
        {
            CIELabCh RetLab = new CIELabCh();
            double RelatedX, RelatedY, RelatedZ;

            RelatedX = xyz.X / TvSum.X;
            RelatedY = xyz.Y / TvSum.Y;
            RelatedZ = xyz.Z / TvSum.Z;

            //L
            if (RelatedY > 0.008856)
                RetLab.L = (float)(116 * System.Math.Pow(RelatedY, 0.33333334f) - 16);
            else
                RetLab.L = (float)(903.2572021484375 * RelatedY);

            //a
            if (RelatedX > 0.008856)
            {
                if (RelatedY > 0.008856)
                    RetLab.a = (float)(500 * (System.Math.Pow(RelatedX, 0.33333334f) - System.Math.Pow(RelatedY, 0.33333334f)));
                else
                    RetLab.a = (float)(500 * (System.Math.Pow(RelatedX, 0.33333334f) - 7.7867 * RelatedY - 16.0 / 116.0));
            }
            else if (RelatedY > 0.008856)
                RetLab.a = (float)(500 * (7.7867 * RelatedX + 16.0 / 116.0 - System.Math.Pow(RelatedY, 0.33333334f)));
            else
                RetLab.a = (float)(500 * (7.7867 * RelatedX - 7.7867 * RelatedY));

            //b
            if (RelatedY > 0.008856)
            {
                if (RelatedZ > 0.008856)
                    RetLab.b = (float)(200 * (System.Math.Pow(RelatedY, 0.33333334f) - System.Math.Pow(RelatedZ, 0.33333334f)));
                else
                    RetLab.b = (float)(200 * (System.Math.Pow(RelatedY, 0.33333334f) - 7.7867 * RelatedZ - 16.0 / 116.0));
            }
            else if (RelatedZ > 0.008856)
                RetLab.b = (float)(200 * (7.7867 * RelatedY + 16.0 / 116.0 - System.Math.Pow(RelatedZ, 0.33333334f)));
            else
                RetLab.b = (float)(200 * (7.7867 * RelatedY - 7.7867 * RelatedZ));

            //C
            RetLab.C = (float)System.Math.Pow(RetLab.a * RetLab.a + RetLab.b * RetLab.b, 0.5);

            //h
            RetLab.h = 0.0f;
            // Hue in degrees from 0 to 360. a = -10, b = 10 gives atan(-1) = -45, plus 180 = 135;
            // a = 10, b = -10 gives -45 + 360 = 315; a = b = 0 leaves 0.
            if (RetLab.b != 0 && RetLab.a == 0)
                RetLab.h = (RetLab.b < 0) ? 270 : 90;
            else if (RetLab.a < 0 && RetLab.b == 0)
                RetLab.h = 180;
            else if (RetLab.a != 0)
            {
                RetLab.h = (float)System.Math.Atan(RetLab.b / RetLab.a);
                RetLab.h = (float)(RetLab.h * 180 / 3.141592654);
                if (RetLab.a < 0)
                    RetLab.h += 180;
                else if (RetLab.b < 0)
                    RetLab.h += 360;
            }
            return RetLab;
        }

        /// <summary>
        /// Component-wise batch minus standard, including chromaticity, so a positive value means
        /// the batch is higher.
        /// </summary>
        internal static XYZxy GetXYZDiff(XYZxy StdXYZ, XYZxy BatXYZ)
        {
            return new XYZxy
            {
                X = BatXYZ.X - StdXYZ.X,
                Y = BatXYZ.Y - StdXYZ.Y,
                Z = BatXYZ.Z - StdXYZ.Z,
                x = BatXYZ.x - StdXYZ.x,
                y = BatXYZ.y - StdXYZ.y
            };
        }

        //Compute Delta
        public static float ComputerDelta(float[] one, float[] two) =>
            (float)Math.Sqrt((one[0] - two[0]) * (one[0] - two[0]) + (one[1] - two[1]) * (one[1] - two[1]) + (one[2] - two[2]) * (one[2] - two[2]));
        #endregion
    }
}
