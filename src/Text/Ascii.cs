/*
 * ASCII helpers. MakeFourCC puts the first character in the top byte, so a four-character code
 * written as a big-endian Int32 appears on disk in reading order ("PACK" gives 0x5041434B).
 */
namespace PeltaRia.Text {

    /// <summary>
    /// Provides utilities for ASCII characters.
    /// </summary>
    public static class Ascii {

        /// <summary>
        /// Gets whether the specified character is an ASCII character (0x00 to 0x7F).
        /// </summary>
        /// <param name="value">The character to check.</param>
        /// <returns>
        ///   <value>True</value> if the character is an ASCII character, otherwise, <value>false</value>.
        /// </returns>
        public static bool IsAscii (char value) {
            return value <= 0x7F;
        }

        /// <summary>
        /// Packs four characters into a four-character code, the first character in the most significant byte.
        /// </summary>
        /// <param name="value">The four characters.</param>
        /// <returns>The four-character code.</returns>
        public static int MakeFourCC (string value) {
            return value [0] << 24 | value [1] << 16 | value [2] << 8 | value [3];
        }
    }

}
