/*
 * Numeric helpers: clamping to a range, the greatest common divisor and least common multiple of
 * two ints, and rounding a width up to a multiple of an alignment.
 */
using System;

namespace PeltaRia
{
	public static class MathUtil
	{
		public static int Clamp(int value, int min, int max)
		{
			if (max < min)
				throw new ArgumentOutOfRangeException("max");

			// Clamp(12, 0, 10) gives 10 and Clamp(-3, 0, 10) gives 0. min equal to max is allowed
			// and always returns that value.
			return Math.Max(min, Math.Min(value, max));
		}

		public static float Clamp(float value, float min, float max)
		{
			if (max < min)
				throw new ArgumentOutOfRangeException("max");

			return Math.Max(min, Math.Min(value, max));
		}

		public static double Clamp(double value, double min, double max)
		{
			if (max < min)
				throw new ArgumentOutOfRangeException("max");

			return Math.Max(min, Math.Min(value, max));
		}

		public static int GetLeastCommonMultiple(int value1, int value2)
		{
			if (value1 == 0 || value2 == 0)
				return 0;

			// One value is divided by the common divisor before the product, so the product stays
			// in range: 4 and 6 give 4 / 2 * 6 = 12. If either value is zero the result is 0.
			return (value1 / MathUtil.GetGreatestCommonDivisor(value1, value2)) * value2;
		}

		public static int GetGreatestCommonDivisor(int value1, int value2)
		{
			if (value1 == 0) return value2;
			if (value2 == 0) return value1;

			int temp;
			// Euclid's method on remainders: for 12 and 18, 12 % 18 = 12 gives (18, 12), then 6
			// gives (12, 6), then 0, so the result is 6.
			while ((temp = (value1 % value2)) != 0)
			{
				value1 = value2;
				value2 = temp;
			}

			return value2;
		}

		public static int GetStride(int width, int alignment)
		{
			if (width <= 0)
				throw new ArgumentOutOfRangeException("width");
			if (alignment <= 0)
				throw new ArgumentOutOfRangeException("alignment");

			// Adds the padding up to the next multiple; the outer % alignment makes the padding 0
			// when width is already aligned. Width 10 with alignment 4 gives 10 + 2 = 12, and
			// width 8 gives 8.
			return width + ((alignment - (width % alignment)) % alignment);
		}
	}
}
