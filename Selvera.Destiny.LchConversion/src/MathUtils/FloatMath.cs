/*
 * Extension methods comparing floats with a tolerance, 0.000499 by default, so values that differ
 * only by float noise count as equal. IsEqual(1.0f, 1.0004f) is true, while 1.0f and 1.001f
 * compare unequal and IsLess(1.0f, 1.001f) holds.
 */
using System;

namespace Selvera.Destiny.LchConversion.MathUtils
{
	public static class FloatMath
	{
		private const float COMMON_FLOAT_TOLERANCE = 0.000499f;

		public static bool IsEqual(this float a, float b, float tolerance = COMMON_FLOAT_TOLERANCE)
		{
			return Math.Abs(a - b) < tolerance;
		}

		public static bool IsLess(this float a, float b, float tolerance = COMMON_FLOAT_TOLERANCE)
		{
			return b - a > tolerance;
		}
		public static bool IsLessOrEqual(this float a, float b, float tolerance = COMMON_FLOAT_TOLERANCE)
		{
			return b - a >= -tolerance;
		}

		public static bool IsGreater(this float a, float b, float tolerance = COMMON_FLOAT_TOLERANCE)
		{
			return a - b > tolerance;
		}

		public static bool IsGreaterOrEqual(this float a, float b, float tolerance = COMMON_FLOAT_TOLERANCE)
		{
			return a - b >= -tolerance;
		}
	}
}
