using System;
using System.IO;
using System.Globalization;

using Accord.Math; // to deal with matrix operations

using Selvera.Destiny.LchConversion.Serializables;

/*******************************************************
 * References
 * 
 * http://en.wikipedia.org/wiki/Lab_color_space
 * 
 * Hunt's Book - Measuring Colour - Hunt
 * 
 *******************************************************/

namespace Selvera.Destiny.LchConversion.MathUtils
{
    /// <summary>
    /// Extension methods used to convert between Xyz, Rgb, and Lab colors.  
    /// The methods are separated within regions dedicated to associated color
    /// formats.  
    /// </summary>
    public static class ColorMath
    {
        #region A
        private static float CIELAB_76_MAGIC_NUMBER = 0.008856f;
        private static float CIELAB_76_MN_TOLERANCE = 0.0000001f;
        private static Xyz _illObsWhitePoint;
        #endregion

        private static double[] _rgbToXyzXVector =
        { 0.4124564, 0.3575761, 0.1804375 };

        private static double[] _rgbToXyzYVector =
        { 0.2126729, 0.7151522, 0.0721750 };

        private static double[] _rgbToXyzZVector =
        { 0.0193339, 0.1191920, 0.9503041 };


        private static double[] _xyzToRgbXVector =
        { 3.2404542, -1.5371385, -0.4985314 };

        private static double[] _xyzToRgbYVector =
        { -0.9692660, 1.8760108, 0.0415560 };

        private static double[] _xyzToRgbZVector =
        { 0.0556434, -0.2040259, 1.0572252 };


        private static float[][] _weightingFunctions;


        #region Loading Color Standards

        /// <summary>
        /// Loads the white point and the color weighting functions used by the
        ///  ToXyz method of reflectance data.
        /// </summary>
        /// <param name="sr"> reader positioned at the lines specific
        /// to the illuminant and observer tuple.
        /// </param>
        /// <returns></returns>
        public static bool LoadWeightingFunctions(StreamReader sr)
        {
            bool b = false;

            try
            {
                NumberStyles styles = NumberStyles.Float;
                CultureInfo provider = CultureInfo.InvariantCulture;
                bool flag = false;

                string[] renderPreview = sr.ReadLine().Split(',');

                _illObsWhitePoint = new Xyz();
                flag = float.TryParse(renderPreview[0], styles, provider, out _illObsWhitePoint.X);
                flag &= float.TryParse(renderPreview[1], styles, provider, out _illObsWhitePoint.Y);
                flag &= float.TryParse(renderPreview[2], styles, provider, out _illObsWhitePoint.Z);

                if (!flag)
                {
                    b = false;
                    return b;
                }

                int length = 43;

                _weightingFunctions = new float[3][];
                _weightingFunctions[0] = new float[length];
                _weightingFunctions[1] = new float[length];
                _weightingFunctions[2] = new float[length];

                // Load weighting functions: one csv line per wavelength with x, y and z values
                for (int i = 0; i < length; i++)
                {
                    string[] csvLine = sr.ReadLine().Split(',');
                    flag = float.TryParse(csvLine[0], styles, provider, out _weightingFunctions[0][i]);
                    flag &= float.TryParse(csvLine[1], styles, provider, out _weightingFunctions[1][i]);
                    flag &= float.TryParse(csvLine[2], styles, provider, out _weightingFunctions[2][i]);

                    if (!flag)
                    {
                        b = false;
                        return b;
                    }
                }

                b = true;
            }
            catch (System.Exception ex)
            {
                var msg = ex.Message;
            }
            return b;
        }

        #endregion

        #region RGB/XYZTransforms

        /// <summary>
        /// Converts spectral data to xyz coordinates with respect to white point and 
        ///  observer.  Requries weighting functions noted in LoadWeightingFunctions();
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Xyz ToXyz(this ColorReflectanceData source)
        {
            float x = 0;
            float y = 0;
            float z = 0;
            float k = 0;

            int interval = (int)source.Interval;
            float[] valueList = _weightingFunctions[0];
            float[] valueList2 = _weightingFunctions[1];
            float[] valueList3 = _weightingFunctions[2];

            int start_ = 0;
            float start = source.FirstWavelength;
            int start2 = 360;

            if (start2 > start)
            {
                start_ = (int)Math.Floor((360 - start) / interval);
            }

            int j = 0;
            int h = 0;
            int q = 0;

            int d = (int)source.FirstWavelength;
            int e = (int)(d + (source.Points - 1) * interval);
            int f = 0;
            int n = (int)(source.Points - 1);
            int z1 = 360;
            int z2 = z1 + (valueList.Length - 1) * interval;
            int zF = 0;
            int zL = valueList.Length - 1;

            float x_, y_, z_, ref_;

            for (int c = start2; c <= 780; c += interval)
            {
                if (c < z1)
                {
                    x_ = valueList[zF];
                    y_ = valueList2[zF];
                    z_ = valueList3[zF];
                }
                else if (c > z2)
                {
                    x_ = valueList[zL];
                    y_ = valueList2[zL];
                    z_ = valueList3[zL];
                }
                else
                {
                    x_ = valueList[j++];
                    y_ = valueList2[h++];
                    z_ = valueList3[q++];
                }

                if (c < d)
                {
                    ref_ = source.Curve[f];
                }
                else if (c > e)
                {
                    ref_ = source.Curve[n];
                }
                else
                {
                    ref_ = source.Curve[start_++];
                }

                k += y_;
                x += x_ * ref_;
                y += y_ * ref_;
                z += z_ * ref_;
            }

            k = 100.0f / k;
            x = x * k;
            y = y * k;
            z = z * k;

            x /= 100;
            y /= 100;
            z /= 100;

            return new Xyz() { X = x, Y = y, Z = z };
        }
        #endregion

        #region Lch/Lab Transforms

        public static Lab ToLab(this Lch source)
        {
            Lab labInstance;

            labInstance.L = source.L;
            labInstance.a = source.C * (float)Math.Cos(source.h);
            labInstance.b = source.C * (float)Math.Sin(source.h);

            return labInstance;
        }

        public static Lab ToLab(this Xyz source)
        {
            Lab labInstance;

            Xyz xyzInstance = _illObsWhitePoint;

            float scaledX = ScaleToCielab1976(source.X / xyzInstance.X);
            float scaledY = ScaleToCielab1976(source.Y / xyzInstance.Y);
            float scaledZ = ScaleToCielab1976(source.Z / xyzInstance.Z);

            labInstance.L = GetCieLightness(source.Y, xyzInstance.Y);
            labInstance.a = (float)(500.0 * (scaledX - scaledY));
            labInstance.b = (float)(200.0 * (scaledY - scaledZ));

            return labInstance;
        }
        #endregion

        #region Xyz/Rgb/ToTransforms

        public static Rgb ToRgb(this Xyz source)
        {
            double[] xyzValues = { source.X / 100, source.Y / 100, source.Z / 100 };

            double linearR = MatrixMath.DotProduct(xyzValues, _xyzToRgbXVector);
            double linearG = MatrixMath.DotProduct(xyzValues, _xyzToRgbYVector);
            double linearB = MatrixMath.DotProduct(xyzValues, _xyzToRgbZVector);

            return new Rgb()
            {
                R = (ushort)Math.Round(CompandRgbComponent(linearR)),
                G = (ushort)Math.Round(CompandRgbComponent(linearG)),
                B = (ushort)Math.Round(CompandRgbComponent(linearB))
            };
        }
        #endregion

        #region Lab/Lch Transforms

        public static Lch ToLch(this Lab source)
        {
            Lch lchInstance;

            lchInstance.L = source.L;
            lchInstance.C = (float)(Math.Pow(Math.Pow(source.a, 2) + Math.Pow((source.b), 2), .5));
            lchInstance.h = WrapHue((float)Math.Atan2(source.b, source.a));

            return lchInstance;
        }

        public static Xyz ToXyz(this Lab source)
        {
            Xyz xyz;

            Xyz illuminantObserverStimuli = _illObsWhitePoint; // Std. illuminant, observer

            // Measure luminance level by stimulus value normalized to whiteRef level (Yn)
            float scaledY;

            if (FloatMath.IsGreater(source.L, (float)(903.3 * CIELAB_76_MAGIC_NUMBER), CIELAB_76_MN_TOLERANCE))
            {
                scaledY = (float)Math.Pow((source.L + 16.0) / 116.0, 3);
            }
            else
            {
                scaledY = source.L / 903.3f;
            }

            float scaledX, scaledZ;

            float commonScale = ScaleToCielab1976(scaledY);

            scaledX = (float)((source.a / 500.0) + commonScale);
            scaledZ = (float)(commonScale - (source.b / 200.0));

            xyz.Y = scaledY * illuminantObserverStimuli.Y;
            xyz.X = ScaleFromCielab1976(scaledX, illuminantObserverStimuli.X);
            xyz.Z = ScaleFromCielab1976(scaledZ, illuminantObserverStimuli.Z);

            return xyz;
        }
        #endregion

        #region Xyz/Rgb Transforms 

        public static Xyz ToXyz(this Rgb source)
        {
            double[] linearRGB = new double[3];

            linearRGB[0] = LinearizeRgbComponent(source.R);
            linearRGB[1] = LinearizeRgbComponent(source.G);
            linearRGB[2] = LinearizeRgbComponent(source.B);

            double X = MatrixMath.DotProduct(linearRGB, _rgbToXyzXVector);
            double Y = MatrixMath.DotProduct(linearRGB, _rgbToXyzYVector);
            double Z = MatrixMath.DotProduct(linearRGB, _rgbToXyzZVector);

            X = X * 100;
            Y = Y * 100;
            Z = Z * 100;

            return new Xyz() { X = (float)X, Y = (float)Y, Z = (float)Z };
        }
        #endregion


        #region Conversion And Utility Methods

        /// <summary>
        /// Wraps a raw hue value (that may be slightly outside the -PI to PI range)
        ///  such that the result will be between -PI to PI.  Wrapping is performed by
        ///  adding or subtracting 2*PI as appropriate until the value is between -PI and PI.
        ///  Since this results in an almost-no-op if the value is already within that range,
        ///  it is safe to pass an arbitrary hue value to this method, such as one which
        ///  has undergone simple arithmetic.
        /// </summary>
        /// <param name="rawHue">the unwrapped hue value</param>
        /// <returns>the rawHue value wrapped to the range -PI to PI</returns>
        public static float WrapHue(this float rawHue)
        {
            float hue = rawHue;
            const float delta_t = 0.000499f;

            while (FloatMath.IsLessOrEqual(hue, -(float)Math.PI, delta_t))
            {
                hue += (float)(2 * Math.PI);
            }

            while (FloatMath.IsGreater(hue, (float)Math.PI, delta_t))
            {
                hue -= (float)(2 * Math.PI);
            }

            return hue;
        }

        /// <summary>
        /// Converts angles expressed in degrees to radians.
        /// </summary>
        /// <param name="degrees">an angle expressed in degrees</param>
        /// <returns>an angle expressed in radians</returns>
        public static float DegreesToRadians(float degrees)
        {
            return (float)(2 * Math.PI * degrees / 360.0);
        }

        /// <summary>
        /// Converts angles expressed in radians to degrees.
        /// </summary>
        /// <param name="radians">an angle expressed in radians</param>
        /// <returns>an angle expressed in degrees</returns>
        public static float RadiansToDegrees(float radians)
        {
            return (float)(360.0 * radians / (2 * Math.PI));
        }

        /// <summary>
        /// (1976 CIE Method) Takes normalized value (stimulus / reference) and converts 
        ///  to perceptual level.
        /// </summary>
        /// <param name="unscaled"> an unscaled value (number in 0 to 1 range)
        /// </param>
        /// <returns> the unscaled value is scaled into the CIELAB 1976 range
        /// </returns>
        private static float ScaleToCielab1976(float unscaled)
        {
            if (FloatMath.IsGreater(unscaled, CIELAB_76_MAGIC_NUMBER, CIELAB_76_MN_TOLERANCE))
            {
                return (float)Math.Pow(unscaled, 1.0 / 3.0);
            }
            else
            {
                return (float)(7.787 * unscaled + 16.0 / 116.0);
            }
        }

        /// <summary>
        /// Takes normalized value (stimulus / reference) and converts 
        /// to perceptual level
        /// </summary>
        /// <param name="scaled"></param>
        /// <param name="illuminantStimulus"></param>
        /// <returns></returns>
        private static float ScaleFromCielab1976(float scaled, float illuminantStimulus)
        {
            float temp = (float)Math.Pow(scaled, 3.0);

            if (FloatMath.IsGreater(temp, CIELAB_76_MAGIC_NUMBER, CIELAB_76_MN_TOLERANCE))
            {
                return illuminantStimulus * temp;
            }
            else
            {
                return (float)(illuminantStimulus * ((scaled - 16.0 / 116.0) / 7.787));
            }
        }

        /// <summary>
        /// Measures CIE Lightness
        /// </summary>
        /// <param name="y"> y (luminosity) of the sample</param>
        /// <param name="yn"> y of the light source white point</param>
        /// <returns></returns>
        private static float GetCieLightness(float y, float yn)
        {
            float lightness;
            float ratio = y / yn;

            if (FloatMath.IsGreater(ratio, CIELAB_76_MAGIC_NUMBER, CIELAB_76_MN_TOLERANCE))
            {
                lightness = (float)(116.0 * Math.Pow(ratio, 1.0 / 3.0) - 16.0);
            }
            else
            {
                lightness = (float)(903.3 * ratio);
            }
            return lightness;
        }

        /// <summary>
        /// Handles conversion of sRgb to linear rgb with gamut range [0 , 1].
        /// This method must be called indepedently for each R, G, and B component.
        /// </summary>
        /// <param name="sRgbComponent255"> component with range [0, 255]
        /// </param>
        /// <returns> an sRGB component scaled to the 0 to 1 range
        /// </returns>
        public static double LinearizeRgbComponent(double sRgbComponent255)
        {
            double component = sRgbComponent255 / 255.0;
            if (component <= 0.04045)
            {
                component = (component / 12.92);
            }
            else
            {
                component = Math.Pow(((component + 0.055) / 1.055), 2.4);
            }
            return component;
        }

        /// <summary>
        /// Takes a component of rgb linearized to range [0, 1]  and companded it to sRgb value.
        /// Sourced from sRGB specification
        /// </summary>
        /// <param name="linearRgbComponent">linearized Rgb value</param>
        /// <returns>the corresponding sRGB value</returns>
        public static double CompandRgbComponent(double linearRgbComponent)
        {
            double sRgb;
            if (linearRgbComponent <= 0.0031308)
            {
                sRgb = 12.92 * linearRgbComponent;
            }
            else
            {
                sRgb = 1.055 * (Math.Pow(linearRgbComponent, 1 / 2.4)) - .055;
            }

            return sRgb * 255.0;
        }
        #endregion
    }
}
