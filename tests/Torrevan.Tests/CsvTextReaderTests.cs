/*
 * Tests CsvTextReader over in-memory text. Read advances to the next line and returns false at the
 * end, GetRow returns the current line's fields, and Dispose closes the input only when CloseInput
 * is set. FirstRow reads one row and returns its fields.
 */
using System;
using System.IO;
using PeltaRia.IO;
using Xunit;

namespace Torrevan.Tests
{
    public class CsvTextReaderTests
    {
        static string[] FirstRow(string text)
        {
            using (var reader = new CsvTextReader(new StringReader(text)))
            {
                Assert.True(reader.Read());
                return reader.GetRow();
            }
        }

        // Rows of a Unit.csv-like text, header first, until Read returns false.
        [Fact]
        public void ReadsRowsUntilTheEnd()
        {
            // The first line ends with CR LF and the others with LF, so both line endings are
            // covered.
            using (var reader = new CsvTextReader(new StringReader("key,x,y\r\njelly1,0,16\nbubble1,32,0\n")))
            {
                // The header row is read like any other row and its fields are not checked.
                Assert.True(reader.Read());
                Assert.True(reader.Read());
                Assert.Equal(new[] { "jelly1", "0", "16" }, reader.GetRow());
                Assert.True(reader.Read());
                Assert.Equal(new[] { "bubble1", "32", "0" }, reader.GetRow());
                Assert.False(reader.Read());
            }
        }

        [Theory]
        [InlineData("", new string[0])]
        [InlineData("a,", new[] { "a", "" })]
        [InlineData("\"a,\"\"b\"\"\",c", new[] { "a,\"b\"", "c" })] // quoted first field: commas kept, "" is a quote
        public void SplitsFields(string line, string[] expected)
        {
            // Each line gets a trailing LF. An empty line yields an empty array, not one empty
            // field.
            Assert.Equal(expected, FirstRow(line + "\n"));
        }

        [Fact]
        public void QuotedFieldAfterTheFirst()
        {
            Assert.Equal(new[] { "a", "b,c" }, FirstRow("a,\"b,c\"\n"));
        }

        [Fact]
        public void DisposeClosesTheInputOnlyWithCloseInput()
        {
            var text = new StringReader("a\n");
            new CsvTextReader(text).Dispose();
            // Without CloseInput, Dispose leaves the StringReader open, so its line can still be
            // read.
            Assert.Equal("a", text.ReadLine());

            var reader = new CsvTextReader(text) { CloseInput = true };
            reader.Dispose();
            Assert.Throws<ObjectDisposedException>(() => text.ReadLine());
            // A disposed reader also refuses Read.
            Assert.Throws<ObjectDisposedException>(() => reader.Read());
        }
    }
}
