/*
 * Classifies line-ending characters and walks text once, treating a carriage return followed by a
 * line feed as one ending, and a lone carriage return or line feed each as one ending. GetLines
 * and GetLineCount share this rule, so the count always equals the number of segments returned.
 * ConvertEndOfLine rewrites every ending to one chosen style, and TrimRight strips trailing white
 * space from each line while keeping the endings. The builder overloads clear their output first;
 * the string overloads create a builder sized to the source and return its text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaRia.Text {

    /// <summary>
    /// Provides utilities for text.
    /// </summary>
    public static class TextUtil {

        /// <summary>
        /// Gets whether the specified character is end-of-line character.
        /// </summary>
        /// <param name="value">The character to check.</param>
        /// <returns>
        ///   <value>True</value> if the specified character is end-of-line character, otherwise, <value>false</value>.
        /// </returns>
        public static bool IsEndOfLine (char value) {
            return value == '\n' || value == '\r';
        }

        /// <summary>
        /// Gets whether the specified character is line-feed.
        /// </summary>
        /// <param name="value">The character to check.</param>
        /// <returns>
        ///   <value>True</value> if the specified character is line-feed, otherwise, <value>false</value>.
        /// </returns>
        public static bool IsLineFeed (char value) {
            return value == '\n';
        }

        /// <summary>
        /// Gets whether the specified character is carriage-return.
        /// </summary>
        /// <param name="value">The character to check.</param>
        /// <returns>
        ///   <value>True</value> if the specified character is carriage-return, otherwise, <value>false</value>.
        /// </returns>
        public static bool IsCarriageReturn (char value) {
            return value == '\r';
        }

        /// <summary>
        /// Gets whether the specified source has CRLF (carriage-return and line-feed) characters at the specified index.
        /// </summary>
        /// <param name="source">The source to check.</param>
        /// <param name="index">The index to in the source.</param>
        /// <returns>
        ///   <value>True</value> if the specified character is CRLF, otherwise, <value>false</value>.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="source"/> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        ///   <paramref name="source"/> is empty.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="index"/> is less than 0,<br/> -or-<br/>
        ///   <paramref name="index"/> is greater than or equal to <c>Length</c> of <paramref name="source"/> string.
        /// </exception>
        public static bool IsCarriageReturnAndLineFeed (string source, int index) {
            if (source == null) {
                throw new ArgumentNullException ("source");
            }

            if (source.Length == 0) {
                throw new ArgumentException ("Value must be a non-empty string.", "source");
            }

            if (index < 0 || index >= source.Length) {
                throw new ArgumentOutOfRangeException ("index");
            }

            // Bounds are checked before the next character is read, so a carriage return at the
            // last index counts as a lone ending, not as CRLF.
            return source [index] == '\r' && index + 1 < source.Length && source [index + 1] == '\n';
        }

        /// <summary>
        /// Gets end-of-line character represented by the character.
        /// </summary>
        /// <param name="value">The character to convert.</param>
        /// <returns>One of the values of the <see cref="T:EndOfLine"/></returns>
        public static EndOfLine GetEndOfLine (char value) {
            // A single character can't reveal a CRLF pair; the string overload below looks at the
            // following character for that.
            if (IsLineFeed (value)) {
                return EndOfLine.LineFeed;
            }
            else
            if (IsCarriageReturn (value)) {
                return EndOfLine.CarriageReturn;
            }
            else {
                return EndOfLine.Unknown;
            }
        }

        /// <summary>
        /// Gets end-of-line character represented at the position in the source.
        /// </summary>
        /// <param name="source">The source to convert.</param>
        /// <param name="index">The index in the source to convert.</param>
        /// <returns>One of the values of the <see cref="T:EndOfLine"/></returns>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="source"/> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        ///   <paramref name="source"/> is empty.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="index"/> is less than 0,<br/> -or-<br/>
        ///   <paramref name="index"/> is greater than or equal to <c>Length</c> of <paramref name="source"/> string.
        /// </exception>
        public static EndOfLine GetEndOfLine (string source, int index) {
            if (source == null) {
                throw new ArgumentNullException ("source");
            }

            if (source.Length == 0) {
                throw new ArgumentException ("Value must be a non-empty string.", "source");
            }

            if (index < 0 || index >= source.Length) {
                throw new ArgumentOutOfRangeException ("index");
            }

            var value = source [index];
            if (IsLineFeed (value)) {
                return EndOfLine.LineFeed;
            }
            else
            if (IsCarriageReturn (value)) {
                // A carriage return is judged with the character after it: in "a\r\n", index 1
                // gives CarriageReturnAndLineFeed, while index 2, the pair's line feed, reports
                // only LineFeed.
                if (IsCarriageReturnAndLineFeed (source, index)) {
                    return EndOfLine.CarriageReturnAndLineFeed;
                }

                return EndOfLine.CarriageReturn;
            }
            else {
                return EndOfLine.Unknown;
            }
        }

        /// <summary>
        /// Gets segments of lines specified by the source.
        /// </summary>
        /// <param name="source">The source to get the lines.</param>
        /// <returns>A <see cref="T:TextSegment"/> array that specifies each line of the source.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="source"/> is null.
        /// </exception>
        public static TextSegment[] GetLines (string source) {
            if (source == null) {
                throw new ArgumentNullException ("source");
            }

            List<TextSegment> list = new List<TextSegment> ();

            // The last line is always added after the loop, even when empty, so "" gives one
            // segment (0,0) and "a\n" gives (0,1) and (2,0).
            int startIndex = 0;
            int i = 0;
            // Trace "a\r\nb": at index 1 the segment (0,1) is added, the pair skip moves i to 2,
            // and the next line starts at 3; after the loop i is 4, so the last segment is (3,1).
            for (; i < source.Length; ++i) {
                if (IsEndOfLine (source [i])) {
                    // Segments exclude the line ending itself.
                    list.Add (new TextSegment (startIndex, i - startIndex));
                    if (IsCarriageReturnAndLineFeed (source, i)) {
                        // Skipping the line feed of a CRLF pair keeps it from ending a second,
                        // empty line.
                        ++i;
                    }
                    startIndex = i + 1;
                }
            }

            // 마지막 줄을 추가합니다.
            list.Add (new TextSegment (startIndex, i - startIndex));

            return list.ToArray ();
        }

        /// <summary>
        /// Gets the number of lines in the source.
        /// </summary>
        /// <param name="source">The source to retrieve the number of lines.</param>
        /// <returns>A number of the lines specified by the source. If the source is empty, this function returns 1.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="source"/> is null.
        /// </exception>
        public static int GetLineCount (string source) {
            if (source == null) {
                throw new ArgumentNullException ("source");
            }

            // 첫 줄은 처음에 추가합니다.
            int count = 1;

            // Starts from one line and adds one per ending, so "" counts 1 and "a\r\nb" counts 2,
            // the same as GetLines.
            for (int i = 0; i < source.Length; ++i) {
                if (IsEndOfLine (source [i])) {
                    ++count;

                    // See GetLines()
                    if (IsCarriageReturnAndLineFeed (source, i)) {
                        ++i;
                    }
                }
            }

            return count;
        }

        // 행 끝을 변경합니다.
        public static string ConvertEndOfLine (string source, EndOfLine newEndOfLine) {
            // Null or empty input is returned unchanged, so a null source gives null rather than
            // an exception.
            if (string.IsNullOrEmpty (source)) {
                return source;
            }

            // capacity가 충분히 큰, 최소한 새 텍스트의 길이만큼 큰 capacity를 갖는 빌더를 생성합니다.
            var buffer = new StringBuilder (source.Length);

            ConvertEndOfLine (buffer, source, newEndOfLine);

            return buffer.ToString ();
        }

        // 행 끝을 변경합니다.
        public static void ConvertEndOfLine (StringBuilder output, string source, EndOfLine newEndOfLine) {
            if (output == null) {
                throw new ArgumentNullException ("output");
            }

            // Cleared even when there is nothing to convert, so the builder never keeps old text.
            output.Length = 0;

            if (string.IsNullOrEmpty (source)) {
                return;
            }

            int startIndex = 0;
            int i = 0;
            for (; i < source.Length; ++i) {
                var value = source [i];
                if (IsEndOfLine (value)) {

                    // EOL 문자 앞의 문자 블록
                    output.Append (source, startIndex, i - startIndex);

                    // Only the three named styles write an ending; any other value, such as
                    // Unknown, appends nothing and so joins the lines. For example, "a\rb\n" with
                    // CarriageReturnAndLineFeed becomes "a\r\nb\r\n".
                    switch (newEndOfLine) {
                        case EndOfLine.LineFeed: {
                            output.Append ('\n');
                            break;
                        }

                        case EndOfLine.CarriageReturn: {
                            output.Append ('\r');
                            break;
                        }

                        case EndOfLine.CarriageReturnAndLineFeed: {
                            output.Append ('\r');
                            output.Append ('\n');
                            break;
                        }
                    }

                    // A CRLF pair is taken as one ending, so it produces one new ending, not two.
                    if (IsCarriageReturnAndLineFeed (source, i)) {
                        ++i;
                    }
                    startIndex = i + 1;
                }
            }

            // EOL 문자 또는 EOF 이전의 문자 블록
            output.Append (source, startIndex, i - startIndex);
        }

        // TRIM

        /// <summary>
        /// Removes the all characters from the first null character (\0).
        /// </summary>
        /// <param name="source">A string to trim.</param>
        /// <returns>The trimmed string.</returns>
        public static string TrimNullChar (string source) {
            if (!string.IsNullOrEmpty (source)) {
                // Everything from the first null character on is dropped: "ab\0cd" gives "ab" and
                // "\0ab" gives an empty string. Text without a null character, and null itself,
                // come back unchanged.
                var index = source.IndexOf ('\0');
                if (index == 0) {
                    return string.Empty;
                }
                else
                if (index > 0) {
                    return source.Substring (0, index);
                }
            }

            return source;
        }

        /// <summary>
        /// Removes all trailing white-space characters from source.
        /// </summary>
        /// <param name="source">A string to trim.</param>
        /// <returns>The trimmed string.</returns>
        /// <remarks>A white-space character is one of the characters in the following list:<br/>\f, \n, \r, \t, \v, and Unicode categories Zs, Zl, and Zp.</remarks>
        public static string TrimRight (string source) {
            if (string.IsNullOrEmpty (source)) {
                return source;
            }

            // capacity가 충분히 큰, 최소한 새 텍스트의 길이만큼 큰 capacity를 갖는 빌더를 생성합니다.
            var buffer = new StringBuilder (source.Length);

            TrimRight (buffer, source);

            return buffer.ToString ();
        }

        /// <summary>
        /// Removes all trailing white-space characters from source.
        /// </summary>
        /// <param name="output">A output buffer.</param>
        /// <param name="source">A string to trim.</param>
        /// <remarks>A white-space character is one of the characters in the following list:<br/>\f, \n, \r, \t, \v, and Unicode categories Zs, Zl, and Zp.</remarks>
        public static void TrimRight (StringBuilder output, string source) {
            if (output == null) {
                throw new ArgumentNullException ("output");
            }

            output.Length = 0;

            if (string.IsNullOrEmpty (source)) {
                return;
            }

            int startIndex = 0;
            int length = 0; // 공백 문자를 생략하기 때문에 Length은 항상 LastSignificant에서 결정된다.
            // Trace "ab  \r\ncd \t": at the '\r', "ab" and '\r' are written; the '\n' closes an
            // empty line; "cd" sets length 2 and the trailing blanks leave it there, so the result
            // is "ab\r\ncd".
            for (int i = 0; i < source.Length; ++i) {
                var value = source [i];
                // Each ending is copied as is, so CRLF pairs stay intact; the line feed of a pair
                // closes a line of length zero.
                if (IsEndOfLine (value)) {
                    output.Append (source, startIndex, length);
                    output.Append (value);
                    startIndex = i + 1;

                    length = 0;
                }
                else
                if (!Char.IsWhiteSpace (value)) {
                    // Length runs from the line start to the last non-white character seen, so
                    // trailing white space is never counted and a line of only white space writes
                    // nothing.
                    length = i - startIndex + 1;
                }
            }

            // Writes the final line, trimmed the same way.
            output.Append (source, startIndex, length);
        }
    }

}
