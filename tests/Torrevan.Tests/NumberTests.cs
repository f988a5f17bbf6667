/*
 * Checks the numeric helpers by worked values: the byte-order BitConverter with its length and
 * range limits, bit counting and rounding, clamping, GCD and LCM, and unit conversion at a given
 * dpi. It also covers the zero-filled MovingAverage, the nesting LockCounter,
 * ContentUtil.DisposeAll and the HRESULT sign test.
 */
using System;
using PeltaRia;
using PeltaRia.Toybox;
using Xunit;
using BitConverter = PeltaRia.BitConverter;

namespace Torrevan.Tests
{
    public class NumberTests
    {
        // Integers written and read back in both byte orders, whatever the machine's order.
        [Fact]
        public void BitConverterRoundTripsInBothOrders()
        {
            // Big-endian keeps 0x01020304 in the written order 1, 2, 3, 4; little-endian reverses
            // it.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, BitConverter.GetBytes(0x01020304, ByteOrder.BigEndian));
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, BitConverter.GetBytes(0x01020304, ByteOrder.LittleEndian));
            foreach (var order in new[] { ByteOrder.BigEndian, ByteOrder.LittleEndian })
            {
                Assert.Equal(-2, BitConverter.ReadInt32(BitConverter.GetBytes(-2, order), 0, order));
                Assert.Equal((short)-300, BitConverter.ReadInt16(BitConverter.GetBytes((short)-300, order), 0, order));
                // The low 32 bits of 0x180000000 are 0x80000000, so the round trip shows that this
                // half does not sign-extend into the high one.
                Assert.Equal(0x180000000L, BitConverter.ReadInt64(BitConverter.GetBytes(0x180000000L, order), 0, order)); // low half's top bit set
                Assert.Equal(-5L, BitConverter.ReadInt64(BitConverter.GetBytes(-5L, order), 0, order));
                Assert.Equal(0x030201, BitConverter.Read(BitConverter.GetBytes(0x030201, 3, order), 0, 3, order));
            }
        }

        [Fact]
        public void BitConverterLengthsAndRanges()
        {
            // Writing 2 bytes keeps the low ones, 0x5678. Reading 0xFFFE as 2 bytes gives -2,
            // while the 1-byte read of 0xFE below gives 254.
            Assert.Equal(new byte[] { 0x56, 0x78 }, BitConverter.GetBytes(0x12345678, 2, ByteOrder.BigEndian)); // high bytes dropped
            Assert.Equal(-2, BitConverter.Read(new byte[] { 0xFF, 0xFE }, 0, 2, ByteOrder.BigEndian));
            Assert.Equal(0xFE, BitConverter.Read(new byte[] { 9, 0xFE }, 1, 1, ByteOrder.LittleEndian));
            var buffer = new byte[8];
            // The int 7 goes to bytes 4 to 7 as 0, 0, 0, 7. An Int32 read at 6 would run past the
            // 8-byte buffer, and 5 bytes exceed an int.
            BitConverter.Write(buffer, 4, 7, ByteOrder.BigEndian);
            Assert.Throws<ArgumentOutOfRangeException>(() => BitConverter.ReadInt32(buffer, 6, ByteOrder.BigEndian));
            Assert.Throws<ArgumentOutOfRangeException>(() => BitConverter.Read(buffer, 0, 5, ByteOrder.BigEndian));
            // ByteOrder.Unknown reads as 0 and writes nothing: the buffer still holds only the 7
            // written above.
            Assert.Equal(0, BitConverter.ReadInt32(new byte[] { 1, 2, 3, 4 }, 0, ByteOrder.Unknown));
            BitConverter.Write(buffer, 0, -1L, ByteOrder.Unknown);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 7 }, buffer);
        }

        /// <summary>
        /// Zero counts as one bit long and is not a power of two; -1 has all 32 bits set.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 0, false)]
        [InlineData(5, 3, 2, false)]
        [InlineData(64, 7, 1, true)]
        [InlineData(-1, 32, 32, false)]
        public void BitUtilCountsBits(int value, int bitLength, int popCount, bool powerOfTwo)
        {
            Assert.Equal(bitLength, BitUtil.GetBitLength(value));
            Assert.Equal(popCount, BitUtil.GetPopCount(value));
            Assert.Equal(powerOfTwo, BitUtil.IsPowerOfTwo(value));
        }

        [Fact]
        public void RoundingClampingAndUnits()
        {
            // Rounding up takes 37 to 64 and leaves a power of two as it is, and 0 throws. A
            // stride is a width rounded up to a multiple, so 10 becomes 12.
            Assert.Equal(new[] { 1, 64, 64 }, new[] { BitUtil.GetNextHighestPowerOfTwo(1), BitUtil.GetNextHighestPowerOfTwo(37), BitUtil.GetNextHighestPowerOfTwo(64) });
            Assert.Throws<ArgumentOutOfRangeException>(() => BitUtil.GetNextHighestPowerOfTwo(0));
            Assert.Equal(new[] { 1, 2 }, new[] { BitUtil.GetByteCount(8), BitUtil.GetByteCount(9) });
            Assert.Equal(new[] { 12, 8 }, new[] { MathUtil.GetStride(10, 4), MathUtil.GetStride(8, 4) });
            Assert.Equal(new[] { 10, 0, 5 }, new[] { MathUtil.Clamp(12, 0, 10), MathUtil.Clamp(-3, 0, 10), MathUtil.Clamp(7, 5, 5) });
            Assert.Throws<ArgumentOutOfRangeException>(() => MathUtil.Clamp(1, 2, 1));
            // The GCD with 0 is the other number, and the LCM with 0 is 0.
            Assert.Equal(new[] { 6, 5, 12, 0 }, new[] { MathUtil.GetGreatestCommonDivisor(12, 18), MathUtil.GetGreatestCommonDivisor(0, 5),
                MathUtil.GetLeastCommonMultiple(4, 6), MathUtil.GetLeastCommonMultiple(0, 6) });
            // 50000*60000 is 3,000,000,000, above int.MaxValue. The result 300000 is that product
            // over the GCD 10000, so it fits even though the product does not.
            Assert.Equal(300000, MathUtil.GetLeastCommonMultiple(50000, 60000)); // the product passes int.MaxValue
            // 12 points at 96 dpi is 12*96/72 = 16 pixels, and 96 pixels at 96 dpi is one inch,
            // 25.4 mm. A dpi of zero throws.
            Assert.Equal(16.0, UnitConverter.PointsToPixels(12, 96));
            Assert.Equal(25.4, UnitConverter.PixelsToMillimeters(96, 96));
            Assert.Equal(300.0, UnitConverter.MillimetersToPixels(25.4, 300));
            Assert.Throws<ArgumentOutOfRangeException>(() => UnitConverter.PointsToPixels(12, 0));
        }

        // The window starts filled with zeros, so early averages are pulled toward zero.
        [Fact]
        public void MovingAverageOverAZeroFilledWindow()
        {
            // With four slots, 8 over a window of zeros gives 8/4 = 2, four eights give 8, and a
            // following 0 gives (8+8+8+0)/4 = 6. After resizing to 2, 4 gives (0+4)/2 = 2.
            var average = new MovingAverage(4);
            Assert.Equal(2.0, average.UpdateAverage(8));
            average.UpdateAverage(8);
            average.UpdateAverage(8);
            Assert.Equal(8.0, average.UpdateAverage(8));
            Assert.Equal(6.0, average.UpdateAverage(0));
            average.SampleCount = 2; // a new size starts over from zeros
            Assert.Equal(2.0, average.UpdateAverage(4));
        }

        [Fact]
        public void LockCounterNestsAndNeverGoesBelowZero()
        {
            var counter = new LockCounter();
            counter.Lock();
            counter.Lock();
            // Only the unlock that brings two locks down to zero returns true; a further unlock
            // returns false and leaves the count at 0.
            Assert.Equal(new[] { false, true, false }, new[] { counter.Unlock(), counter.Unlock(), counter.Unlock() });
            Assert.Equal(0, counter.LockCount);

            bool lockedInside = false;
            // Lock with a delegate holds the lock while the delegate runs and releases it even
            // when the delegate throws.
            Assert.Throws<InvalidOperationException>(() => counter.Lock(delegate
            {
                lockedInside = counter.IsLocked;
                throw new InvalidOperationException();
            }));
            Assert.True(lockedInside);
            Assert.False(counter.IsLocked);
        }

        sealed class Disposable : IDisposable
        {
            /// <summary>
            /// Disposed is set before the throw, so a failing element still counts as disposed.
            /// </summary>
            public bool Disposed, Throws;
            public void Dispose()
            {
                Disposed = true;
                if (Throws) throw new InvalidOperationException();
            }
        }

        [Fact]
        public void ContentUtilDisposesEveryElementUntilOneThrows()
        {
            var items = new[] { new Disposable(), new Disposable() };
            // DisposeAll passes over the string and the null without error.
            ContentUtil.DisposeAll(new object[] { items[0], "not disposable", null, items[1] });
            Assert.True(items[0].Disposed && items[1].Disposed);

            var failing = new[] { new Disposable { Throws = true }, new Disposable() };
            Assert.Throws<InvalidOperationException>(() => ContentUtil.DisposeAll(failing));
            // The exception from the first element stops the loop before it reaches the second.
            Assert.False(failing[1].Disposed);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(-1, false)]
        public void HResultSignBitMeansFailure(int hr, bool succeeded)
        {
            Assert.Equal(succeeded, HResultUtil.Succeeded(hr));
            Assert.Equal(!succeeded, HResultUtil.Failed(hr));
        }
    }
}
