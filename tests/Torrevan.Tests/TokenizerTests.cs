/*
 * A Tokenizer reads characters from an ITextSource and groups each run matched by its appended
 * TokenDefinitions into a token. Each token has a kind and a body segment of absolute indices, and
 * ReadAll drains the tokenizer into "kind:start+length" strings. The tests also cover bounding
 * reads by SourceSegment after positioning the source and calling Reset. They also cover
 * StreamTextSource refilling a small buffer and switching readers, and the TextUtil line helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PeltaRia.Text;
using Xunit;

namespace Torrevan.Tests
{
    public class TokenizerTests
    {
        /// <summary>
        /// Kind 2 covers any lowercase letter, with GetRanges turning the alphabet into merged
        /// ranges; Digits, kind 1, is a single range.
        /// </summary>
        static readonly TokenDefinition Letters = new TokenDefinition(2, TokenDefinition.GetRanges("abcdefghijklmnopqrstuvwxyz"));
        static readonly TokenDefinition Digits = new TokenDefinition(1, new[] { new CharacterRange('0', '9') });

        static List<string> ReadAll(Tokenizer tokenizer)
        {
            var tokens = new List<string>();
            while (tokenizer.Read())
            {
                var token = tokenizer.CurrentToken;
                tokens.Add(token.Kind + ":" + token.Body.StartIndex + "+" + token.Body.Length);
            }
            // Once Read returns false, no token is left current.
            Assert.Null(tokenizer.CurrentToken);
            return tokens;
        }

        static Tokenizer Create(ITextSource source, params TokenDefinition[] definitions)
        {
            var tokenizer = new Tokenizer { Source = source };
            foreach (var definition in definitions) tokenizer.AppendDefinition(definition);
            return tokenizer;
        }

        // Tokens of a text read through a small-buffered StreamTextSource; unmatched characters are skipped.
        [Fact]
        public void SplitsTextIntoTokens()
        {
            var source = new StreamTextSource(new StringReader("ab12 c;345")) { BufferCharCount = 3 };
            // With 3-character buffers, "ab12 c;345" refills in the middle of tokens, yet each
            // token comes whole: ab at 0, 12 at 2, c at 5 and 345 at 7. The space and the
            // semicolon match no definition.
            Assert.Equal(new[] { "2:0+2", "1:2+2", "2:5+1", "1:7+3" }, ReadAll(Create(source, Letters, Digits)));
        }

        // As TextLineBuilder does: position the source at a line, Reset, then bound the tokenizer by the line.
        [Fact]
        public void ReadsOnlyInsideTheSourceSegment()
        {
            var text = "ab cd\nef 9";
            var source = new StringTextSource(text);
            var tokenizer = Create(source, Letters, Digits);
            var lines = TextUtil.GetLines(text);
            source.Position = lines[1].StartIndex;
            tokenizer.Reset();
            tokenizer.SourceSegment = lines[1];
            // Indices stay absolute in the whole text: the second line starts at 6, so ef is 6+2
            // and 9 is 9+1.
            Assert.Equal(new[] { "2:6+2", "1:9+1" }, ReadAll(tokenizer));
            source.Position = lines[0].StartIndex;
            tokenizer.Reset();
            tokenizer.SourceSegment = lines[0];
            Assert.Equal(new[] { "2:0+2", "2:3+2" }, ReadAll(tokenizer));
            Assert.False(new TextSegment(0, 0).Contains(0)); // an empty segment holds no index
        }

        // A definition with no ranges matches every character and wins over those appended after it.
        [Fact]
        public void DefinitionsAreTriedInOrder()
        {
            // The first definition that matches wins, and consecutive characters taken by the same
            // definition join into one token, so with the catch-all first, all of "a1;" is one
            // kind 9 token.
            Assert.Equal(new[] { "9:0+3" }, ReadAll(Create(new StringTextSource("a1;"), new TokenDefinition(9), Digits)));
            Assert.Equal(new[] { "1:0+1", "9:1+2" }, ReadAll(Create(new StringTextSource("1a;"), Digits, new TokenDefinition(9))));
        }

        [Fact]
        public void GetRangesMergesConsecutiveCharacters()
        {
            var ranges = TokenDefinition.GetRanges("xcab");
            // Sorted and merged, a, b and c give start 97 with length 2, and the lone x gives
            // 120+0, so a range's Length is its last character minus its first.
            Assert.Equal(new[] { "97+2", "120+0" }, ranges.Select(r => r.StartIndex + "+" + r.Length));
            Assert.False(new TokenDefinition(1, ranges).Contains('d'));
            Assert.Empty(TokenDefinition.GetRanges(""));
        }

        [Fact]
        public void StreamTextSourceEndsOnAClosedReader()
        {
            var source = new StreamTextSource(new StringReader("abc"));
            char c;
            source.ReadNext(out c);
            source.BaseTextReader = new StringReader("x"); // a new reader drops "bc"
            Assert.True(source.ReadNext(out c) && c == 'x');
            var reader = new StringReader("y");
            source.BaseTextReader = reader;
            reader.Dispose();
            Assert.False(source.ReadNext(out c));
        }

        [Theory]
        [InlineData("", "0+0")]
        [InlineData("a\n", "0+1 2+0")]
        [InlineData("a\r\nb", "0+1 3+1")]
        [InlineData("a\rb\n\nc", "0+1 2+1 4+0 5+1")]
        public void GetLinesAndGetLineCountAgree(string text, string expected)
        {
            var lines = TextUtil.GetLines(text);
            // A CR LF pair is one break, while a lone CR or LF counts as one break each. Text that
            // ends in a break gets an empty last line, so "a\n" gives an empty line at 2.
            Assert.Equal(expected, string.Join(" ", lines.Select(l => l.StartIndex + "+" + l.Length)));
            Assert.Equal(lines.Length, TextUtil.GetLineCount(text));
        }

        [Fact]
        public void TextUtilRewritesLines()
        {
            Assert.Equal("a\r\nb\r\nc", TextUtil.ConvertEndOfLine("a\rb\nc", EndOfLine.CarriageReturnAndLineFeed));
            Assert.Equal("a\nb", TextUtil.ConvertEndOfLine("a\r\nb", EndOfLine.LineFeed));
            // Trailing spaces and tabs are removed from each line while its line break stays.
            Assert.Equal("ab\r\ncd", TextUtil.TrimRight("ab  \r\ncd \t"));
            Assert.Equal("ab", TextUtil.TrimNullChar("ab\0cd"));
            Assert.Equal(EndOfLine.CarriageReturnAndLineFeed, TextUtil.GetEndOfLine("a\r\n", 1));
        }
    }
}
