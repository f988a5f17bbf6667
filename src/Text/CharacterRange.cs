/*
 * A run of consecutive characters given by its first and last character, both included.
 * StartIndex is the first code point and Length is the distance from the first character to the
 * last, so the range holds Length + 1 characters.
 */
namespace PeltaRia.Text {

    /// <summary>
    /// Represents a range of consecutive characters.
    /// </summary>
    public struct CharacterRange {

        /// <summary>
        /// The printable ASCII characters, from ' ' to '~'.
        /// </summary>
        public static readonly CharacterRange Ascii = new CharacterRange (' ', '~');

        /// <summary>
        /// Gets the code point of the first character in the range.
        /// </summary>
        public int StartIndex { get; }

        /// <summary>
        /// Gets the distance from the first character to the last; the range holds one character more.
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="CharacterRange"/> structure that contains a single character.
        /// </summary>
        /// <param name="value">The character.</param>
        public CharacterRange (char value)
            : this (value, value) {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CharacterRange"/> structure.
        /// </summary>
        /// <param name="first">The first character of the range.</param>
        /// <param name="last">The last character of the range, included in it.</param>
        public CharacterRange (char first, char last) {
            this.StartIndex = first;
            this.Length = last - first;
        }

        /// <summary>
        /// Gets whether the range contains the specified character.
        /// </summary>
        /// <param name="value">The character.</param>
        /// <returns>
        ///   <value>True</value> if the range contains the character, otherwise, <value>false</value>.
        /// </returns>
        public bool Contains (char value) {
            return this.StartIndex <= value && value <= this.StartIndex + this.Length;
        }
    }

}
