namespace PeltaRia.Text {

    /// <summary>
    /// Represents a source of text.
    /// </summary>
    public interface ITextSource {

        /// <summary>
        /// Reads the next character from the source.
        /// </summary>
        /// <param name="character">When this method returns, contains the next character in the source text stream. This parameter is passed uninitialized.</param>
        /// <returns><value>True</value> if a next character is available; <value>false</value> if there are no more characters to read.</returns>
        bool ReadNext (out char character);
    }
}
