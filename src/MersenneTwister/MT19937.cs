/*
 * Seeded pseudo-random generator following the MT19937 algorithm, so the same seed always yields
 * the same sequence. Reset fills a 624-word state from the seed, and Next32Core regenerates all
 * words once they are used up, then tempers one word per call. Every public result derives from
 * that 32-bit output: NextDouble scales it into [0, 1), and the integer overloads multiply that
 * fraction by the range width and truncate.
 */
using System;

namespace PeltaRia.MersenneTwister
{
	/// <summary>
	/// メルセンヌ・ツイスタによる乱数生成アルゴリズムである MT19937 を使用して、
	/// 疑似乱数を生成する方法を提供します。
	/// </summary>
	/// <remarks>
	/// このクラスは C 言語版の C# 移植版です。
	/// </remarks>
	public class MT19937
	{
		// Period parameters
		private const int N = 624;
		private const int M = 397;

		private const UInt32 upperMask = 0x80000000U;
		private const UInt32 lowerMask = 0x7fffffffU;

		// MAG01[x] = x * MATRIX_A  for x = 0, 1
		private static readonly UInt32[] mag01 = new UInt32[] { 0x0U, 0x9908b0dfU };

		/// <summary>
		/// mt holds the state words, and mti is the index of the next word to hand out. An mti
		/// equal to N means the whole state must be regenerated before the next output.
		/// </summary>
		private UInt32[] mt;
		private int mti;

		public MT19937(int seed)
		{
			this.mt = new UInt32[MT19937.N];

			this.Reset(seed);
		}

		/// <summary>
		/// 擬似乱数発生器を初期化します。
		/// </summary>
		/// <param name="seed">発生器を初期化するために使用する値を指定します。</param>
		public void Reset(int seed)
		{
			/* setting initial seeds to mt[N] using         */
			/* the generator Line 25 of Table 1 in          */
			/* [KNUTH 1981, The Art of Computer Programming */
			/*    Vol. 2 (2nd Ed.), pp102]                  */

			this.mt[0] = unchecked((UInt32)seed & 0xffffffffU);

			for (UInt32 i = 1; i < N; i++)
			{
				// Each word is derived from the previous one, mixed with its own top two bits and
				// offset by its index.
				this.mt[i] = (1812433253U * (this.mt[i - 1] ^ (this.mt[i - 1] >> 30))) + i;
				this.mt[i] &= 0xffffffffU;
			}

			// Setting mti to N forces a full regeneration on the first draw after a reset.
			this.mti = MT19937.N;
		}

		public int Next32()
		{
			return unchecked((Int32)this.Next32Core());
		}

		public int Next()
		{
			return this.Next(Int32.MaxValue);
		}

		public int Next(int max)
		{
			if (max < 0)
				throw new ArgumentOutOfRangeException("max");
			if (max == 0)
				return 0;

			// The fraction is below 1, so the result lies from 0 to max - 1. Next() therefore
			// never returns Int32.MaxValue, and max 0 returns 0.
			return (int)(this.NextDouble() * max);
		}

		// max の値が min 以上でなければ、例外 ArgumentOutOfRangeException が発生します。
		public int Next(int min, int max)
		{
			if (max < min)
				throw new ArgumentOutOfRangeException("max");

			// max is exclusive unless it equals min, in which case min is returned. For min 5, max
			// 10 and fraction 0.5: 5 + (int)2.5 = 7.
			return (int)(min + (long)(((long)max - min) * this.NextDouble()));
		}

		public double NextDouble()
		{
			// Multiplying by 1/2^32 maps 0 through 4294967295 onto [0, 1).
			return this.Next32Core() * (1.0 / 4294967296.0);
		}

		private UInt32 Next32Core()
		{
			UInt32 y;

			// generate N words at one time
			if (this.mti >= MT19937.N)
			{
				UInt32 kk = 0;
				// Regeneration runs in three parts because kk + M would run past the end. The
				// first 227 words read ahead at kk + M, the next ones wrap to kk + M - N, and the
				// last word pairs with mt[0].
				for (; kk < N - M; kk++)
				{
					y = (this.mt[kk] & MT19937.upperMask) | (this.mt[kk + 1] & MT19937.lowerMask);
					this.mt[kk] = this.mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1U];
				}

				for (; kk < N - 1; kk++)
				{
					y = (this.mt[kk] & MT19937.upperMask) | (this.mt[kk + 1] & MT19937.lowerMask);
					this.mt[kk] = this.mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1U];
				}

				y = (this.mt[N - 1] & MT19937.upperMask) | (this.mt[0] & MT19937.lowerMask);
				this.mt[N - 1] = this.mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1U];

				this.mti = 0;
			}

			y = this.mt[this.mti++];

			// Tempering
			y ^= (y >> 11);
			y ^= (y << 7) & 0x9d2c5680;
			y ^= (y << 15) & 0xefc60000;
			y ^= (y >> 18);

			return y;
		}
	}
}
