/*
 * Pairs a token kind number with a set of character ranges and answers whether a character belongs
 * to that set; a definition with no ranges matches every character. GetRanges and AppendRanges
 * build the ranges from loose characters by sorting them and merging consecutive code points, so
 * the characters "cab" become one range from a to c. The constructor copies the array it receives,
 * so later changes to the caller's array don't affect the definition.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Text {

    /// <summary>
    /// Represents the definition of a token.
    /// </summary>
    public class TokenDefinition {

        private CharacterRange[] ranges;

        /// <summary>
        /// Gets the token kind.
        /// </summary>
        public int Kind { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="T:TokenDefinition"/> class.
        /// </summary>
        /// <param name="kind">The token kind.</param>
        public TokenDefinition (int kind)
            : this (kind, new CharacterRange[0]) {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:TokenDefinition"/> class with the specified character ranges.
        /// </summary>
        /// <param name="kind">The token kind.</param>
        /// <param name="ranges">A <see cref="T:CharacterRange"/> array that specifies the character ranges.</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="ranges"/> is null.
        /// </exception>
        public TokenDefinition (int kind, CharacterRange[] ranges) {
            if (ranges == null) {
                throw new ArgumentNullException ("ranges");
            }

            this.ranges = (CharacterRange[]) ranges.Clone ();
            this.Kind = kind;
        }

        /// <summary>
        /// Gets whether the definition contains the specified character.
        /// </summary>
        /// <param name="value">The character.</param>
        /// <returns>
        ///   <value>True</value> if the definition contains the character, otherwise, <value>false</value>.
        /// </returns>
        public bool Contains (char value) {
            // No ranges means no restriction, so such a definition claims every character, and in
            // Tokenizer it wins over every definition appended after it.
            if (this.ranges == null || this.ranges.Length == 0) {
                return true;
            }
            else {
                foreach (var range in this.ranges) {
                    if (range.Contains (value)) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a <see cref="T:CharacterRange"/> array that is constructed with the specified character collection.
        /// </summary>
        /// <param name="characters">The character collection.</param>
        /// <returns>A <see cref="T:CharacterRange"/> array constructed with the specified character collection.</returns>
        public static CharacterRange[] GetRanges (IEnumerable<char> characters) {
            if (characters == null) {
                throw new ArgumentNullException ("characters");
            }

            var ranges = new List<CharacterRange> ();

            AppendRanges (ranges, characters);

            return ranges.ToArray ();
        }

        /// <summary>
        /// Appends a <see cref="T:CharacterRange"/> collection to the container with the specified character collection.
        /// </summary>
        /// <param name="container">the container to append.</param>
        /// <param name="characters">The character collection.</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="container"/> is null.<br/> -or-<br/>
        ///   <paramref name="characters"/> is null.
        /// </exception>
        public static void AppendRanges (ICollection<CharacterRange> container, IEnumerable<char> characters) {
            if (container == null) {
                throw new ArgumentNullException ("container");
            }

            if (characters == null) {
                throw new ArgumentNullException ("characters");
            }

            // Sorting lets consecutive characters be found by comparing neighbours.
            var tempList = new List<char> (characters);
            tempList.Sort ();

            int start = 0;
            for (int i = 0; i < tempList.Count; ++i) {
                // A gap ends the current run: for "abcx", the step from 'c' to 'x' closes the run
                // a to c and starts a new one at x.
                if (i > 0 && tempList [i] != tempList [i - 1] + 1) {
                    container.Add (new CharacterRange (tempList [start], tempList [i - 1]));
                    start = i;
                }
            }

            // The last run has no gap after it, so it is closed after the loop; "abcx" gives two
            // ranges, a to c and x to x, and no characters give no range.
            if (tempList.Count > 0) {
                container.Add (new CharacterRange (tempList [start], tempList [tempList.Count - 1]));
            }
        }
    }

}
