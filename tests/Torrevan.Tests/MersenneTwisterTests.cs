/*
 * Checks MT19937 against known output for one seed and that Reset restarts the sequence. It also
 * checks that Next and NextDouble stay in half-open ranges and how full-width ranges map a
 * fraction.
 */
using System;
using PeltaRia.MersenneTwister;
using Xunit;

namespace Torrevan.Tests
{
    public class MersenneTwisterTests
    {
        // The reference MT19937 outputs for seed 5489 (Next32 returns the 32 bits as an int).
        [Fact]
        public void GivesTheReferenceSequence()
        {
            var random = new MT19937(5489);
            Assert.Equal(new uint[] { 3499211612, 581869302, 3890346734 },
                new[] { (uint)random.Next32(), (uint)random.Next32(), (uint)random.Next32() });
            // The three calls above plus 9996 here make 9999, so the next call is the 10000th.
            for (int i = 4; i < 10000; i++) random.Next32();
            Assert.Equal(4123659995u, (uint)random.Next32()); // the 10000th output
            random.Reset(5489);
            Assert.Equal(3499211612u, (uint)random.Next32());
        }

        [Fact]
        public void RangesAreHalfOpen()
        {
            var random = new MT19937(1);
            for (int i = 0; i < 1000; i++)
            {
                Assert.InRange(random.Next(3), 0, 2);
                Assert.InRange(random.Next(5, 8), 5, 7);
                Assert.InRange(random.NextDouble(), 0.0, 0.9999999999);
            }
            // An empty range returns its lower bound; a negative maximum or a maximum below the
            // minimum throws.
            Assert.Equal(0, random.Next(0));
            Assert.Equal(5, random.Next(5, 5));
            Assert.Throws<ArgumentOutOfRangeException>(() => random.Next(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => random.Next(5, 4));
        }

        // A range wider than Int32.MaxValue spreads over it as a narrow one does.
        [Fact]
        public void WideRangesScaleTheFraction()
        {
            MT19937 random = new MT19937(99), fractions = new MT19937(99);
            for (int i = 0; i < 1000; i++)
            {
                // fractions shares the seed, so its i-th NextDouble matches random's i-th draw;
                // the span 4294967295 is computed in long so it does not overflow int.
                Assert.Equal(int.MinValue + (long)(((long)int.MaxValue - int.MinValue) * fractions.NextDouble()), random.Next(int.MinValue, int.MaxValue));
            }
        }
    }
}
