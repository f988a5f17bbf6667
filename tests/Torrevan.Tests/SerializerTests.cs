/*
 * Tests a text serializer: encoded values must decode back, number text must ignore the thread
 * culture, bad input must give zero, default or null instead of throwing, and hexadecimal byte
 * arrays are written into and read from strings and StringBuilders. Only the culture test changes
 * shared thread state, and it puts that state back in a finally block.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using PeltaRia.Text;
using Xunit;

namespace Torrevan.Tests
{
    public class SerializerTests
    {
        // Each encoder's text decodes back to the value.
        [Fact]
        public void RoundTrips()
        {
            // These bytes cover the lowest value, a one-digit value that needs a leading zero, and
            // the highest value, all in the spacing format that DecodeBytes reads back.
            var bytes = new byte[] { 0, 10, 255 };
            Assert.Equal(bytes, Serializer.DecodeBytes(Serializer.EncodeBytes(bytes, SerializerByteArrayFormat.HexadecimalSpacing)));
            Assert.True(Serializer.DecodeBoolean(Serializer.EncodeBoolean(true, SerializerBooleanFormat.Xml)));
            // 0.1 + 0.2 is not exactly 0.3, so only the full-precision "R" format gives back the
            // same double.
            Assert.Equal(0.1 + 0.2, Serializer.DecodeDouble(Serializer.EncodeDouble(0.1 + 0.2, "R")));
            var flags = AttributeTargets.Class | AttributeTargets.Method;
            // Two flags together check that the text for a combined value decodes to the same
            // combination.
            Assert.Equal(flags, Serializer.DecodeEnum<AttributeTargets>(Serializer.EncodeEnum(flags)));
            var date = new DateTime(2026, 12, 18, 11, 38, 49);
            // The decoder gets the same format string as the encoder, and the value has whole
            // seconds, so nothing is lost.
            Assert.Equal(date, Serializer.DecodeDateTime(Serializer.EncodeDateTime(date, "yyyy-MM-dd HH:mm:ss"), new[] { "yyyy-MM-dd HH:mm:ss" }));
        }

        /// <summary>
        /// German culture uses a comma for decimals and a period for grouping, so the expected text
        /// shows the serializer ignores it.
        /// </summary>
        [Fact]
        public void TextDoesNotFollowTheUserCulture()
        {
            // The old culture is saved so the finally block can restore it for later tests that
            // run on this thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("1.5", Serializer.EncodeDouble(1.5));
                Assert.Equal(1.5f, Serializer.DecodeSingle("1.5"));
                // "N0" groups thousands with commas here; under the thread culture it would use
                // periods.
                Assert.Equal("1,234,567", Serializer.EncodeInt64(1234567, "N0"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A failed parse gives zero/default from the plain decoder and null from the Nullable one.
        [Fact]
        public void FailedParsesAreZeroOrNull()
        {
            Assert.Equal(0, Serializer.DecodeInt32("x"));
            Assert.Null(Serializer.DecodeInt32Nullable("x"));
            // "0" parses to 0, not null, so the Nullable decoder tells a real zero apart from a
            // failure.
            Assert.Equal(0, Serializer.DecodeInt32Nullable("0"));
            // 40000 is above the Int16 maximum of 32767, so overflow counts as a failed parse.
            Assert.Null(Serializer.DecodeInt16Nullable("40000"));
            // "1" and "0" are accepted and " TRUE " parses despite its case and spaces, but " 1"
            // gives null.
            Assert.Equal(new bool?[] { true, false, true, null }, new[] { Serializer.DecodeBooleanNullable("1"),
                Serializer.DecodeBooleanNullable("0"), Serializer.DecodeBooleanNullable(" TRUE "), Serializer.DecodeBooleanNullable(" 1") });
            // A "0x" prefix is not accepted.
            Assert.Null(Serializer.DecodeHexadecimalByteNullable("0xff"));
            // Unknown names give default(DayOfWeek), which is Sunday (value 0).
            Assert.Equal(DayOfWeek.Sunday, Serializer.DecodeEnum<DayOfWeek>("Funday"));
            // A number too large for the enum's int base type also gives the default.
            Assert.Equal(DayOfWeek.Sunday, Serializer.DecodeEnum<DayOfWeek>("99999999999"));
            Assert.Null(Serializer.DecodeEnumNullable<DayOfWeek>(""));
            // Enum names match without regard to case.
            Assert.Equal(DayOfWeek.Friday, Serializer.DecodeEnumNullable<DayOfWeek>("friday"));
            // The leading space does not match the exact format, so the parse fails.
            Assert.Null(Serializer.DecodeDateTimeNullable(" 2026-01-01", new[] { "yyyy-MM-dd" }));
            // Month 13 is invalid, so the plain decoder returns default(DateTime).
            Assert.Equal(default(DateTime), Serializer.DecodeDateTime("2026-13-01", new[] { "yyyy-MM-dd" }));
        }

        /// <summary>
        /// DecodeBytes reads two characters per byte and skips single spaces between pairs.
        /// </summary>
        [Theory]
        [InlineData("0a FF", new byte[] { 10, 255 })]
        [InlineData("0AG1FF", new byte[] { 10, 0, 255 })] // a bad pair keeps its place as 0
        [InlineData("0A F", new byte[] { 10 })]         // a lone trailing digit is dropped
        public void DecodesHexadecimalBytes(string text, byte[] expected)
        {
            Assert.Equal(expected, Serializer.DecodeBytes(text));
        }

        [Fact]
        public void EncodesInEachByteFormat()
        {
            // With no format, bytes are written as uppercase hex with no spaces.
            var bytes = new byte[] { 10, 255 };
            Assert.Equal(new[] { "0AFF", "0aff", "0a ff" }, new[] { Serializer.EncodeBytes(bytes),
                Serializer.EncodeBytes(bytes, SerializerByteArrayFormat.HexadecimalSmall), Serializer.EncodeBytes(bytes, SerializerByteArrayFormat.HexadecimalSmallSpacing) });
            // With no format, EncodeByte writes decimal.
            Assert.Equal(new[] { "10", "0A", "0a" }, new[] { Serializer.EncodeByte(10),
                Serializer.EncodeByte(10, SerializerByteFormat.Hexadecimal), Serializer.EncodeByte(10, SerializerByteFormat.HexadecimalSmall) });
        }

        [Fact]
        public void EncodeBytesClearsTheBufferAndWriteBytesAppends()
        {
            // The "old" text shows that EncodeBytes clears the builder before writing and returns
            // its text. WriteBytes then appends after "0A", and spacing goes only between its own
            // bytes.
            var buffer = new StringBuilder("old");
            Assert.Equal("0A", Serializer.EncodeBytes(buffer, new byte[] { 10 }, SerializerByteArrayFormat.Hexadecimal));
            Serializer.WriteBytes(buffer, new byte[] { 11, 12 }, SerializerByteArrayFormat.HexadecimalSpacing);
            Assert.Equal("0A0B 0C", buffer.ToString());
        }

        // With no bytes, the spacing format cuts nothing of what the builder already held.
        [Fact]
        public void WriteBytesOfNothingKeepsTheBuffer()
        {
            // No separator is written, and none is cut from the end, so "ab" stays whole.
            var buffer = new StringBuilder("ab");
            Serializer.WriteBytes(buffer, new byte[0], SerializerByteArrayFormat.HexadecimalSpacing);
            Assert.Equal("ab", buffer.ToString());
        }
    }
}
