/*
 * Describes a run of characters by a start index and a length, both kept non-negative by the
 * constructor and setters, and converts that run to an inclusive end index or to a substring.
 * Equality compares both numbers, so two segments are equal only when they start at the same place
 * and have the same length. The Tokenizer uses it both for the range it reads and for each token's
 * span, where a zero length means no token.
 */
using System;
using System.ComponentModel;

namespace PeltaRia.Text {

    /// <summary>
    /// Represents a segment of text.
    /// </summary>
    public struct TextSegment : IEquatable<TextSegment> {

        private int startIndex;
        /// <summary>
        /// Zero is allowed and marks an empty segment, which EndIndex and HasSubstring treat
        /// specially.
        /// </summary>
        private int length;

        /// <summary>
        /// Gets or sets the index of the first character in the segment.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="value"/> is less than 0.
        /// </exception>
        public int StartIndex {
            get {
                return this.startIndex;
            }

            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException ("value");
                }

                this.startIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the final character in the segment.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="value"/> is less than 0, or a value that would produce a negative <see cref="P:Length"/> value.
        /// </exception>
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        public int EndIndex {
            get {
                // An empty segment has no last character, so 0 is reported; callers must check
                // Length to tell this from a one-character segment at index 0.
                if (this.length <= 0) {
                    return 0;
                }

                // Inclusive end: start 3 with length 4 covers indexes 3 to 6.
                return this.startIndex + this.length - 1;
            }

            set {
                // The end may not come before the start, so the length can't become negative.
                if (value < 0 || value < this.startIndex) {
                    throw new ArgumentOutOfRangeException ("value");
                }

                // Both branches below set the length to end minus start plus one: start 3 with end
                // 6 gives length 4, and end equal to start gives length 1, so this setter never
                // produces an empty segment.
                var newLength = value - this.startIndex;

                // zero 길이는 체크를 위해서 허용된다.
                this.length = newLength == 0 ? 1 : newLength + 1;
            }
        }

        /// <summary>
        /// Gets or sets the length of the segment.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="value"/> is less than 0.
        /// </exception>
        public int Length {
            get {
                return this.length;
            }

            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException ("value");
                }

                this.length = value;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TextSegment"/> structure.
        /// </summary>
        /// <param name="startIndex">The first character of the segment.</param>
        /// <param name="length">The number of characters in this segment.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="startIndex"/> is less than 0<br/> -or-<br/>
        ///   <paramref name="length"/> is less than 0.
        /// </exception>
        public TextSegment (int startIndex, int length) {
            if (startIndex < 0) {
                throw new ArgumentOutOfRangeException ("startIndex");
            }

            if (length < 0) {
                throw new ArgumentOutOfRangeException ("length");
            }

            this.startIndex = startIndex;
            this.length = length;
        }

        // IEquatable<TextSegment>

        /// <summary>
        /// Determines whether the specified object is equal to the current <see cref="TextSegment"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="TextSegment"/>.</param>
        /// <returns>
        ///   <value>True</value> if the specified <see cref="T:System.Object"/> is equal to the current <see cref="TextSegment"/>; otherwise, <value>false</value>.
        /// </returns>
        public override bool Equals (object obj) {
            // Only a boxed TextSegment can match; other types and null give false.
            return obj is TextSegment && (TextSegment) obj == this;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current instance.
        /// </returns>
        public override int GetHashCode () {
            // XOR of both fields, so equal segments always hash alike.
            return startIndex.GetHashCode () ^ length.GetHashCode ();
        }

        /// <summary>
        /// Indicates whether the current <see cref="T:System.Object"/> is equal to another <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// <value>True</value> if the current <see cref="T:System.Object"/> is equal to the <paramref name="other"/> parameter; otherwise, <value>false</value>.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals (TextSegment other) {
            return other == this;
        }

        // OTHER FUNCTIONS

        /// <summary>
        /// Determines whether the segment contains the index.
        /// </summary>
        /// <param name="index">The index to check.</param>
        /// <returns>
        /// <value>True</value> if the segment contains the index, otherwise, <value>false</value>.
        /// </returns>
        public bool Contains (int index) {
            // Both bounds are inclusive: (3,4) contains 3 through 6 but not 7; an empty segment
            // contains no index.
            return this.length > 0 && this.startIndex <= index && index <= this.EndIndex;
        }

        /// <summary>
        /// Determines whether the source has a substring specified by the segment.
        /// </summary>
        /// <param name="sourceLength">The length of the source.</param>
        /// <returns>
        /// <value>True</value> if the source has the substring; otherwise, <value>false</value>.
        /// </returns>
        public bool HasSubstring (int sourceLength) {
            // True only for a non-empty segment lying wholly inside the source: (3,4) fits a
            // source of length 7, since 3+4 = 7, but not one of length 6.
            return sourceLength > 0
                && this.startIndex >= 0
                && this.length > 0
                && this.startIndex + this.length <= sourceLength;
        }

        /// <summary>
        /// Determines whether the source has a substring specified by the segment.
        /// </summary>
        /// <param name="source">The source to check.</param>
        /// <returns>
        /// <value>True</value> if the source has the substring; otherwise, <value>false</value>.
        /// </returns>
        public bool HasSubstring (string source) {
            // A null source has no substring.
            return source != null && this.HasSubstring (source.Length);
        }

        /// <summary>
        /// Gets the substring specified by the segment.
        /// </summary>
        /// <param name="source">The source to get the substring.</param>
        /// <returns>a substring specified by the segment or an empty string if it failed.</returns>
        public string GetSubstring (string source) {
            // An out-of-range segment gives an empty string instead of Substring's exception.
            if (this.HasSubstring (source)) {
                return source == null ? string.Empty : source.Substring (this.startIndex, this.length);
            }
            else {
                return string.Empty;
            }
        }

        // OPERATORS

        /// <summary>
        /// Whether the two instances are equal.
        /// </summary>
        /// <param name="lhs">The left-hand operand.</param>
        /// <param name="rhs">The right-hand operand.</param>
        /// <returns>
        /// <value>True</value> if the two instances are equal, otherwise, <value>false</value>.
        /// </returns>
        public static bool operator == (TextSegment lhs, TextSegment rhs) {
            return lhs.startIndex == rhs.startIndex && lhs.length == rhs.length;
        }

        /// <summary>
        /// Whether the two instances are not equal.
        /// </summary>
        /// <param name="lhs">The left-hand operand.</param>
        /// <param name="rhs">The right-hand operand.</param>
        /// <returns>
        /// <value>True</value> if the two instances are not equal, otherwise, <value>false</value>.
        /// </returns>
        public static bool operator != (TextSegment lhs, TextSegment rhs) {
            return !(lhs == rhs);
        }
    }

}
