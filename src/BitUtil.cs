/*
 * Bit helpers for 32-bit ints: the number of significant bits, the bytes needed for a bit count,
 * the count of set bits, a power-of-two test and rounding up to the next power of two.
 */
using System;

namespace PeltaRia
{
	public static class BitUtil
	{
		public static int GetBitLength(int value)
		{
			if (value == 0) return 1;

			int len = sizeof(Int32) * 8;

			// The value is shifted left until its sign bit is set, and 32 drops by one per shift:
			// 5 (binary 101) takes 29 shifts and leaves 3. A negative value returns 32 at once,
			// and zero is handled above, returning 1.
			while (len > 0 && value >= 0)
			{
				len--;
				value <<= 1;
			}

			return len;
		}

		public static int GetByteCount(int bitLength)
		{
			if (bitLength <= 0)
				throw new ArgumentOutOfRangeException("bitLength");

			// Rounds up to whole bytes: 9 bits give 2 bytes, 8 bits give 1.
			return (int)Math.Ceiling(bitLength / 8.0);
		}

		public static int GetPopCount(int bits)
		{
			// Adds neighbouring counts in fields of 2, 4, 8, 16 and then 32 bits. The masks strip
			// the sign copies that >> brings in, so -1 gives 32.
			bits = (bits & 0x55555555) + (bits >> 1 & 0x55555555);
			bits = (bits & 0x33333333) + (bits >> 2 & 0x33333333);
			bits = (bits & 0x0f0f0f0f) + (bits >> 4 & 0x0f0f0f0f);
			bits = (bits & 0x00ff00ff) + (bits >> 8 & 0x00ff00ff);
			return (bits & 0x0000ffff) + (bits >> 16 & 0x0000ffff);
		}

		public static bool IsPowerOfTwo(int value)
		{
			if (value <= 0) return false;
			return ((value) & (value - 1)) == 0;
		}

		public static int GetNextHighestPowerOfTwo(int value)
		{
			if (value <= 0)
				throw new ArgumentOutOfRangeException("value");

			// Subtracting 1 first makes an exact power return itself. ORing shifted copies by 1,
			// 2, 4, 8 and 16 sets every bit below the highest one, and adding 1 carries up: 37
			// becomes 36, then 63, then 64.
			value--;

			for (int i = 1; i <= (sizeof(Int32) * 8) / 2; i <<= 1)
			{
				value |= value >> i;
			}

			return value + 1;
		}
	}
}
