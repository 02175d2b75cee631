/*
 * Public result of one conversion, holding L*a*b*, C*, h, XYZ, the illuminant-observer and a UTC
 * timestamp; the local time is derived from the stored UTC stamp on each read.
 */
using System;
namespace ColorReaderSDK
{
	/// <summary>
	/// Measurement summary containing L*a*b*, C*, h, XYZ values and time stamp.
	/// </summary>
	public struct ColorimetricOutput
	{
        public float L { get; set; }
        public float a { get; set; }
        public float b { get; set; }
        public float C { get; set; }
        public float h { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public eIlluminantObserver IlluminantObserver { get; set; }
        public DateTime TimeStampUTC { get; set; }
        public DateTime TimeStampLocal
        {
            get
            {
                return TimeStampUTC.ToLocalTime();
            }
        }
        /// <summary>
        /// Euclidean ΔE*ab over L*, a* and b*, independent of argument order: differences of 3, 4
        /// and 0 give 5.
        /// </summary>
        public static float CalculateDelta(ColorimetricOutput first, ColorimetricOutput second)
        {
            float dl = second.L - first.L;
            float da = second.a - first.a;
            float db = second.b - first.b;
            return (float)Math.Pow(dl * dl + da * da + db * db, 0.5f);
        }
	}
}
