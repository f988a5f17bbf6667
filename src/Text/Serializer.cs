/*
 * Converts booleans, bytes, byte sequences, integers, floating-point numbers, dates and
 * enumeration values to text and back, always through the invariant culture, so the text does not
 * change with the user's regional settings. Each encoder with no format argument forwards to an
 * overload with a default format. Byte sequences go through EncodeBytes, which clears a
 * StringBuilder and lets WriteBytes append the hexadecimal digits. Each pair of decoders shares
 * one private ...Core method that returns a success flag. The plain variant turns failure into
 * zero, false or the type's default, while the Nullable variant turns it into null, so callers can
 * tell a failed parse from a parsed zero. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PeltaRia.Text {

    // 프리미티브 → 텍스트 변환.

    /// <summary>
    /// Provides functions to convert primitive objects to texts.
    /// </summary>
    public static class Serializer {

        // BOOL

        /// <summary>
        /// Encodes a Boolean into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeBoolean (bool value) {
            return EncodeBoolean (value, SerializerBooleanFormat.Normal);
        }

        /// <summary>
        /// Encodes a Boolean into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Boolean string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeBoolean (bool value, SerializerBooleanFormat format) {
            switch (format) {
                case SerializerBooleanFormat.Xml: {
                    return value ? "true" : "false";
                }

                // SerializerBooleanFormat.Normal
                default: {
                    // Any format other than Xml, including Normal, uses bool.ToString, which
                    // yields "True" or "False" with a capital letter; only the Xml case gives the
                    // lowercase forms.
                    return value.ToString ();
                }
            }
        }

        // BYTE

        /// <summary>
        /// Encodes a Byte into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeByte(Byte,SerializerByteFormat)"/>
        public static string EncodeByte (byte value) {
            return EncodeByte (value, SerializerByteFormat.Normal);
        }

        /// <summary>
        /// Encodes a Byte into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Byte string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeByte (byte value, SerializerByteFormat format) {
            // GetStringFormat maps Hexadecimal to "X2" and HexadecimalSmall to "x2", so 10 encodes
            // as "0A" or "0a". Any other format gives a null format string, which the framework
            // treats as general decimal, so 10 encodes as "10".
            return value.ToString (GetStringFormat (format), NumberFormatInfo.InvariantInfo);
        }

        // BYTE ARRAY

        /// <summary>
        /// Encodes an array of Byte objects into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <remarks>
        ///   The conversion uses <see cref="SerializerByteArrayFormat.Hexadecimal"/> as the default conversion mode.
        /// </remarks>
        ///
        /// <seealso cref="EncodeBytes(IEnumerable{byte},SerializerByteArrayFormat)"/>
        public static string EncodeBytes (IEnumerable<byte> value) {
            if ((object) value == null) {
                throw new ArgumentNullException ("value");
            }

            // Uppercase hexadecimal with no separator: the bytes 10 and 255 become "0AFF".
            return EncodeBytes (value, SerializerByteArrayFormat.Hexadecimal);
        }

        /// <summary>
        /// Encodes an array of Byte objects into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Byte array string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeBytes (IEnumerable<byte> value, SerializerByteArrayFormat format) {
            if ((object) value == null) {
                throw new ArgumentNullException ("value");
            }

            // A fresh builder for each call, so the returned string holds only these bytes.
            return EncodeBytes (new StringBuilder (), value, format);
        }

        /// <summary>
        /// Encodes an array of Byte objects into its string representation.
        /// </summary>
        /// <param name="buffer">A <see cref="StringBuilder"/> to convert.</param>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Byte array string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeBytes (StringBuilder buffer, IEnumerable<byte> value, SerializerByteArrayFormat format) {
            if ((object) buffer == null) {
                throw new ArgumentNullException ("buffer");
            }

            if ((object) value == null) {
                throw new ArgumentNullException ("value");
            }

            // The builder is cleared first, so anything already in it is discarded and the result
            // is exactly the encoded bytes; this lets one builder be reused across calls, while
            // WriteBytes only appends.
            buffer.Length = 0;

            WriteBytes (buffer, value, format);

            return buffer.ToString ();
        }

        /// <summary>
        /// Writes an array of Byte objects into the string representation using the specified <see cref="StringBuilder"/>.
        /// </summary>
        /// <param name="output">The <see cref="StringBuilder"/> to append to.</param>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Byte array string representation.</param>
        public static void WriteBytes (StringBuilder output, IEnumerable<byte> value, SerializerByteArrayFormat format) {
            // Appends to whatever the builder already holds, so callers can build larger text
            // around the bytes.
            if ((object) output == null) {
                throw new ArgumentNullException ("output");
            }

            if ((object) value == null) {
                throw new ArgumentNullException ("value");
            }

            // Both small variants select lowercase "x2", and every other format value selects
            // uppercase "X2", so a byte sequence is always written in hexadecimal.
            string stringFormat = GetStringFormat (format);
            bool spacing = IsSpacing (format);
            int start = output.Length;
            foreach (var @byte in value) {
                // Each byte always becomes exactly two digits, e.g. 5 gives "05", so DecodeBytes
                // can split the text back into pairs.
                output.Append (@byte.ToString (stringFormat, NumberFormatInfo.InvariantInfo));
                // With spacing, a space follows every byte, e.g. {0x0A, 0xFF} becomes "0A FF "
                // until the trailing space is cut below.
                if (spacing) {
                    output.Append (' ');
                }
            }

            // 마지막 공백을 제거합니다.
            if (spacing && output.Length > start) {
                output.Length -= 1;
            }
        }

        // INT16

        /// <summary>
        /// Encodes an Int16 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeInt16(Int16,String)"/>
        public static string EncodeInt16 (short value) {
            // A null format passes through to ToString, which then uses the general form, e.g. -5
            // becomes "-5".
            return EncodeInt16 (value, null);
        }

        /// <summary>
        /// Encodes an Int16 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Int16 string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeInt16 (short value, string format) {
            // InvariantInfo fixes the negative sign and digits regardless of the current culture;
            // a malformed format string makes ToString throw FormatException.
            return value.ToString (format, NumberFormatInfo.InvariantInfo);
        }

        // INT32

        /// <summary>
        /// Encodes an Int32 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeInt32(Int32,String)"/>
        public static string EncodeInt32 (int value) {
            return EncodeInt32 (value, null);
        }

        /// <summary>
        /// Encodes an Int32 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Int32 string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeInt32 (int value, string format) {
            // Any standard or custom numeric format may be given, e.g. "D5" turns 42 into "00042".
            return value.ToString (format, NumberFormatInfo.InvariantInfo);
        }

        // INT64

        /// <summary>
        /// Encodes an Int64 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeInt64(Int64,String)"/>
        public static string EncodeInt64 (long value) {
            return EncodeInt64 (value, null);
        }

        /// <summary>
        /// Encodes an Int64 into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Int64 string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeInt64 (long value, string format) {
            // Group separators come from the invariant culture, e.g. "N0" turns 1234567 into
            // "1,234,567".
            return value.ToString (format, NumberFormatInfo.InvariantInfo);
        }

        // SINGLE

        /// <summary>
        /// Encodes a Single into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeSingle(Single,String)"/>
        public static string EncodeSingle (float value) {
            return EncodeSingle (value, null);
        }

        /// <summary>
        /// Encodes a Single into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Single string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeSingle (float value, string format) {
            // Invariant formatting always writes a period as the decimal separator, so 1.5f gives
            // "1.5" even where the current culture uses a comma, and DecodeSingle reads that text
            // back.
            return value.ToString (format, NumberFormatInfo.InvariantInfo);
        }

        // DOUBLE

        /// <summary>
        /// Encodes a Double into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        ///
        /// <seealso cref="EncodeDouble(Double,String)"/>
        public static string EncodeDouble (double value) {
            return EncodeDouble (value, null);
        }

        /// <summary>
        /// Encodes a Double into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the Double string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeDouble (double value, string format) {
            // The default general form keeps at most 15 significant digits, so passing "R" asks
            // for text that parses back to the same double.
            return value.ToString (format, NumberFormatInfo.InvariantInfo);
        }

        // DATETIME

        /// <summary>
        /// Encodes a DateTime into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the DateTime string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeDateTime (DateTime value, string format) {
            // The caller must supply the format; invariant month and day names apply, and a null
            // or empty format gives the general "G" pattern.
            return value.ToString (format, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Encodes a Nullable(DateTime) into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <param name="format">The format for the DateTime string representation.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeDateTime (DateTime? value, string format) {
            if (value == null) {
                // A missing date encodes as an empty string rather than throwing.
                return string.Empty;
            }

            return EncodeDateTime (value.Value, format);
        }

        // ENUM

        /// <summary>
        /// Encodes a <see cref="T:System.Enum"/> into its string representation.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string that represents the current value.</returns>
        public static string EncodeEnum (Enum value) {
            if ((object) value == null) {
                throw new ArgumentNullException ("value");
            }

            // Enum.ToString writes the member name, a comma-separated list for combined flag
            // values, or the number when no name matches; DecodeEnum parses all three back.
            return value.ToString ();
        }

        // CONVERTER

        private static string GetStringFormat (SerializerByteFormat format) {
            switch (format) {
                case SerializerByteFormat.Hexadecimal: {
                    return "X2";
                }

                case SerializerByteFormat.HexadecimalSmall: {
                    return "x2";
                }

                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike the single-byte mapping, this one never returns null, so sequences are always
        /// hexadecimal.
        /// </summary>
        private static string GetStringFormat (SerializerByteArrayFormat format) {
            switch (format) {
                case SerializerByteArrayFormat.HexadecimalSmall:
                case SerializerByteArrayFormat.HexadecimalSmallSpacing: {
                    return "x2";
                }

                default: {
                    return "X2";
                }
            }
        }

        /// <summary>
        /// True only for the two spacing variants, which put one space between adjacent bytes.
        /// </summary>
        private static bool IsSpacing (SerializerByteArrayFormat format) {
            switch (format) {
                case SerializerByteArrayFormat.HexadecimalSpacing:
                case SerializerByteArrayFormat.HexadecimalSmallSpacing: {
                    return true;
                }

                default: {
                    return false;
                }
            }
        }

        // IMPLEMENTATION OF PARSERS

        /// <summary>
        /// Converts a string to a <see cref="T:System.Boolean"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Boolean"/> that represents the converted <see cref="T:System.String"/>, or false if the conversion failed.</returns>
        public static bool DecodeBoolean (string source) {
            // The plain variant can't tell "false" from unreadable text; the Nullable variant
            // below keeps that difference.
            bool result;
            if (DecodeBooleanCore (source, out result)) {
                return result;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Boolean}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Boolean}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static bool? DecodeBooleanNullable (string source) {
            bool result;
            if (DecodeBooleanCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="T:System.Byte"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Byte"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static byte DecodeByte (string source) {
            // A failed parse and the text "0" both give 0 here.
            byte result;
            if (DecodeByteCore (source, out result)) {
                return result;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Byte}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Byte}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static byte? DecodeByteNullable (string source) {
            byte result;
            if (DecodeByteCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="T:System.Byte"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Byte"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static byte DecodeHexadecimalByte (string source) {
            byte result;
            if (DecodeHexadecimalByteCore (source, out result)) {
                return result;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Byte}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Byte}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static byte? DecodeHexadecimalByteNullable (string source) {
            byte result;
            if (DecodeHexadecimalByteCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a hexadecimal string to a <see cref="T:System.Byte"/> array.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Byte"/> array that represents the converted <see cref="T:System.String"/>.</returns>
        public static byte[] DecodeBytes (string source) {
            // Null and empty input both give an empty array rather than throwing.
            if (string.IsNullOrEmpty (source)) {
                return new byte[0];
            }

            // Two hex digits per byte, so half the length is the most bytes the text can hold.
            List<byte> list = new List<byte> (source.Length / 2);
            StringBuilder buffer = new StringBuilder (2);
            int i = 0;
            // Reads two characters at a time and stops when fewer than two remain, so a lone
            // trailing character is ignored, e.g. "0A F" yields only {0x0A}.
            while (i + 1 < source.Length) {
                buffer.Length = 0;
                buffer.Append (source [i + 0]);
                buffer.Append (source [i + 1]);
                byte @byte;
                // Each pair is parsed as hexadecimal with either letter case. A pair that is not
                // valid hex, such as "G1", still produces a 0 byte, so later bytes keep their
                // positions.
                if (DecodeHexadecimalByteCore (buffer.ToString (), out @byte)) {
                    list.Add (@byte);
                }
                else {
                    list.Add (0);
                }

                // Whitespace is skipped only after a pair. So "0A FF" decodes to {10, 255}: i
                // moves 0 to 2, the space moves it to 3, and the next pair ends the text.
                i += 2;

                // Hexadecimal 문자열에서 공백을 무시합니다.
                for (; i < source.Length; ++i) {
                    if (!char.IsWhiteSpace (source, i)) {
                        break;
                    }
                }
            }

            return list.ToArray ();
        }

        /// <summary>
        /// Converts a string to an <see cref="T:System.Int16"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Int16"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static short DecodeInt16 (string source) {
            short result;
            if (DecodeInt16Core (source, out result)) {
                return result;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Int16}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Int16}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static short? DecodeInt16Nullable (string source) {
            short result;
            if (DecodeInt16Core (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to an <see cref="T:System.Int32"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>An <see cref="T:System.Int32"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static int DecodeInt32 (string source) {
            int result;
            if (DecodeInt32Core (source, out result)) {
                return result;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Int32}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Int32}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static int? DecodeInt32Nullable (string source) {
            int result;
            if (DecodeInt32Core (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to an <see cref="T:System.Int64"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>An <see cref="T:System.Int64"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static long DecodeInt64 (string source) {
            long result;
            if (DecodeInt64Core (source, out result)) {
                return result;
            }
            else {
                return 0L;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Int64}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Int64}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static long? DecodeInt64Nullable (string source) {
            long result;
            if (DecodeInt64Core (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="T:System.Single"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Single"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static float DecodeSingle (string source) {
            float result;
            if (DecodeSingleCore (source, out result)) {
                return result;
            }
            else {
                return 0f;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Single}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Single}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static float? DecodeSingleNullable (string source) {
            float result;
            if (DecodeSingleCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="T:System.Double"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Double"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static double DecodeDouble (string source) {
            double result;
            if (DecodeDoubleCore (source, out result)) {
                return result;
            }
            else {
                return 0d;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{Double}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{Double}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static double? DecodeDoubleNullable (string source) {
            double result;
            if (DecodeDoubleCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="T:System.DateTime"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <param name="formats">A valid <see cref="T:System.DateTime"/> array that defines different acceptable input formats.</param>
        /// <returns>A <see cref="T:System.DateTime"/> that represents the converted <see cref="T:System.String"/>, or 0 if the conversion failed.</returns>
        public static DateTime DecodeDateTime (string source, string[] formats) {
            // Formats are checked up front because TryParseExact needs them; a null source only
            // makes the parse fail.
            if (formats == null) {
                throw new ArgumentNullException ("formats");
            }

            DateTime result;
            if (DecodeDateTimeCore (source, formats, out result)) {
                return result;
            }
            else {
                // DateTime.MinValue marks failure.
                return default (DateTime);
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{DateTime}"/>.
        /// </summary>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <param name="formats">A valid <see cref="T:System.DateTime"/> array that defines different acceptable input formats.</param>
        /// <returns>A <see cref="T:System.Nullable{DateTime}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static DateTime? DecodeDateTimeNullable (string source, string[] formats) {
            if (formats == null) {
                throw new ArgumentNullException ("formats");
            }

            DateTime result;
            if (DecodeDateTimeCore (source, formats, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        // ENUM

        /// <summary>
        /// Converts a string to an <see cref="T:System.Enum"/>.
        /// </summary>
        /// <typeparam name="T">The type of the enumeration.</typeparam>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <typeparamref name="T"/> value that represents the converted <see cref="T:System.String"/>, or the default value of <typeparamref name="T"/> if the conversion failed.</returns>
        public static T DecodeEnum<T> (string source) where T : struct {
            // T is only constrained to a struct, so a non-enumeration type compiles. Enum.Parse
            // then throws ArgumentException, which DecodeEnumCore catches, so the default of T
            // comes back.
            T result;
            if (DecodeEnumCore (source, out result)) {
                return result;
            }
            else {
                return default (T);
            }
        }

        /// <summary>
        /// Converts a string to a <see cref="Nullable{T}"/>.
        /// </summary>
        /// <typeparam name="T">The type of the enumeration.</typeparam>
        /// <param name="source">A <see cref="T:System.String"/> that contains the source.</param>
        /// <returns>A <see cref="T:System.Nullable{T}"/> that represents the converted <see cref="T:System.String"/>, or null if the conversion failed.</returns>
        public static T? DecodeEnumNullable<T> (string source) where T : struct {
            T result;
            if (DecodeEnumCore (source, out result)) {
                return result;
            }
            else {
                return null;
            }
        }

        // CONVERTER

        private static bool DecodeBooleanCore (string source, out bool result) {
            // bool.TryParse accepts "True" and "False" in any letter case, with surrounding
            // whitespace. The digit forms "1" and "0" are tried only when it fails, and only as
            // exact text, so " 1" is rejected.
            if (bool.TryParse (source, out result)) {
                return true;
            }

            switch (source) {
                case "true":
                case "1": {
                    result = true;
                    return true;
                }

                case "false":
                case "0": {
                    result = false;
                    return true;
                }
            }

            // A null source also lands here, since TryParse rejects it and no case matches.
            return false;
        }

        private static bool DecodeByteCore (string source, out byte result) {
            // NumberStyles.Any admits surrounding whitespace, a sign, group separators, a decimal
            // point, an exponent, parentheses and a currency symbol. The value must still fit the
            // type, so "256" or "-1" fails for a byte.
            return byte.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeHexadecimalByteCore (string source, out byte result) {
            // AllowHexSpecifier alone takes only hex digits, with no "0x" prefix, sign or
            // whitespace, so "ff" gives 255 and "0xff" fails.
            return byte.TryParse (source, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeInt16Core (string source, out short result) {
            // An out-of-range value such as "40000" fails for Int16 rather than wrapping.
            return short.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeInt32Core (string source, out int result) {
            // Parentheses mean a negative number under these styles, so "(5)" gives -5, and
            // "1,000" gives 1000.
            return int.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeInt64Core (string source, out long result) {
            // A decimal point is allowed only with a zero fraction: "1.0" parses, while "1.5"
            // fails instead of rounding.
            return long.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeSingleCore (string source, out float result) {
            // The invariant decimal separator is a period, so a comma is read as a group
            // separator: "1,5" gives 15, not 1.5.
            return float.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeDoubleCore (string source, out double result) {
            // Exponents are accepted, e.g. "2.5e3" gives 2500, and "NaN" and "Infinity" are read
            // with the invariant symbols.
            return double.TryParse (source, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
        }

        private static bool DecodeDateTimeCore (string source, string[] formats, out DateTime result) {
            // With DateTimeStyles.None, the whole string must match one of the formats exactly,
            // with no extra leading or trailing whitespace; the result has an unspecified
            // DateTimeKind.
            return DateTime.TryParseExact (source, formats, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result);
        }

        private static bool DecodeEnumCore<T> (string source, out T result) where T : struct {
            // Null and empty strings are rejected before Enum.Parse, which would throw on them.
            if (!string.IsNullOrEmpty (source)) {
                try {
                    // Ignores letter case and accepts a member name, a comma-separated list of
                    // names, or a number, including a number no member defines.
                    result = (T) Enum.Parse (typeof (T), source, ignoreCase: true);
                    return true;
                }
                catch (ArgumentException) {
                }
                catch (InvalidCastException) {
                }
                catch (OverflowException) {
                }
            }

            // On failure the out value is the zero value of the enumeration.
            result = default (T);
            return false;
        }
    }

}
