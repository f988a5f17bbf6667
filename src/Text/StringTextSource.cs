/*
 * Feeds the characters of a string one by one to a reader of ITextSource, keeping a public read
 * position. ReadNext returns the character at Position and advances it, and returns false with
 * '\0' once Position is outside the string; replacing Text with a different string restarts at 0.
 */
using System;

namespace PeltaRia.Text {

    /// <summary>
    /// Represents a source of <see cref="T:String"/>.
    /// </summary>
    public class StringTextSource : ITextSource {

        // Value
        private string text;

        /// <summary>
        /// Gets or sets a <see cref="T:System.String"/> to read.
        /// </summary>
        public string Text {
            get {
                return this.text;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException ("value");
                }

                // Strings compare by value, so setting equal text keeps the current position.
                if (value != this.text) {
                    this.text = value;
                    this.Position = 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets position in the <see cref="P:Text" />.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="T:StringTextSource"/> class.
        /// </summary>
        /// <param name="text">A <see cref="T:System.String"/> to read.</param>
        public StringTextSource (string text) {
            if (text == null) {
                throw new ArgumentNullException ("text");
            }

            this.text = text;
        }

        // ITextSource

        public bool ReadNext (out char character) {
            // The check also covers a negative Position set by a caller.
            if (0 <= Position && Position < text.Length) {
                character = text [Position];
                Position += 1;

                return true;
            }
            else {
                character = '\0';
                return false;
            }
        }
    }

}
