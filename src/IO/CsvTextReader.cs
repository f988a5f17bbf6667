/*
 * Splits lines from a TextReader into comma-separated string fields, one line per call. Read pulls
 * a single line with ReadLine and hands it to ReadRow, which rebuilds the shared row list
 * character by character through a reusable StringBuilder. GetRow then returns a copy of that
 * list. Callers call Read before GetRow and stop when Read returns false. Dispose closes the
 * underlying reader only when CloseInput is true; after that, Read throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PeltaRia.IO
{
    /// <summary>
    /// <para>
    /// 値をコンマで区切った文字列データを取得するためのテキスト リーダです。
    /// </para>
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class CsvTextReader : IDisposable
    {
        /// <summary>
        /// These are the delimiters ReadRow recognizes. A double quote at the start of a field
        /// opens a quoted field. A single quote switches to a mode in which it is kept in the
        /// value. A comma outside double quotes ends a field.
        /// </summary>
        internal const char DoubleQuoteChar = '"';
        internal const char SingleQuoteChar = '\'';
        internal const char FieldSeparatorChar = ',';

        /// <summary>
        /// Set by Dispose(bool) and never cleared; AssertNotDisposed checks it.
        /// </summary>
        private bool disposed;

        private TextReader textReader;

        /// <summary>
        /// Holds the fields of the most recent line. Every ReadRow clears and refills it, so GetRow
        /// hands out copies rather than this list.
        /// </summary>
        private List<string> row;

        /// <summary>
        /// Accumulates the characters of the field being parsed. ReadRow resets its Length to zero
        /// after each field, so one buffer serves every field and line.
        /// </summary>
        private StringBuilder fieldBuilder;

        /// <summary>
        /// <see cref="CsvTextReader"/> オブジェクトが属しているストリームを
        /// 自動的に閉じるかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合はストリームが閉じます。
        /// それ以外の場合はストリームを閉じません。既定値は <c>false</c> です。
        /// </value>
        public bool CloseInput
        {
            get;
            set;
        }

        /// <summary>
        /// 指定した <see cref="TextReader"/> を使用して、
        /// <see cref="CsvTextReader"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="textReader">読み取りに使われる文字ストリームを格納している <see cref="TextReader"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="textReader"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        public CsvTextReader(TextReader textReader)
        {
            if (textReader == null)
            {
                throw new ArgumentNullException("textReader");
            }

            this.textReader = textReader;
            this.row = new List<string>();
            this.fieldBuilder = new StringBuilder();
        }

        #region メソッド

        /// <summary>
        /// <see cref="CsvTextReader"/> によって使用されているすべてのデータを解放します。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// このインスタンスによって使われているリソースを解放します。
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// 一行を読み込みます。
        /// </summary>
        /// <returns><c>true</c> の場合は入力が存在する。それ以外の場合は入力が存在しない。</returns>
        public bool Read()
        {
            // Read throws here once disposed. GetRow has no such check and keeps returning the
            // last row.
            this.AssertNotDisposed();
            string line = this.textReader.ReadLine();
            // ReadLine returns null only at the end of input; the row then keeps the fields of the
            // previous line.
            if (line != null)
            {
                this.ReadRow(line);
                return true;
            }
            return false;
        }

        /// <summary>
        /// <see cref="CsvTextReader.Read()"/> の実行後、行の各項目を配列で取得します。
        /// </summary>
        /// <returns>行の各項目を格納している配列。</returns>
        public string[] GetRow()
        {
            // ToArray copies, so callers can change the result without touching the row that the
            // next Read reuses. Before the first Read the array is empty.
            return this.row.ToArray();
        }

        /// <summary>
        /// このインスタンスによって使われているリソースを解放します。
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> の場合はマネージ オブジェクトとアンマネージ オブジェクトのどちらも解放します。
        /// <c>false</c> の場合はアンマネージ オブジェクトのみを解放します。
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The reader is closed only for an explicit dispose with CloseInput set, and nulling
            // it makes a second Dispose skip the close. With CloseInput false the caller still
            // owns the TextReader.
            if (disposing && this.CloseInput && this.textReader != null)
            {
                this.textReader.Close();
                this.textReader = null;
            }
            this.disposed = true;
        }

        /// <summary>
        /// <see cref="CsvTextReader"/> オブジェクトがまだ解放されていないことを確認します。
        /// </summary>
        /// <exception cref="ObjectDisposedException"><see cref="Dispose"/> メソッドが呼び出されていた場合。</exception>
        protected void AssertNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(null);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.IndexOf(System.String)")]
        private void ReadRow(string line)
        {
            this.row.Clear();

            // An empty line yields a row with zero fields, not one empty field.
            if (line.Length == 0)
            {
                return;
            }

            // No field can be longer than its line, so sizing the builder to the line length
            // avoids regrowth while this line is parsed.
            if (this.fieldBuilder.Capacity < line.Length)
            {
                this.fieldBuilder.Capacity = line.Length;
            }

            // A double quote in column zero opens a quoted first field. The index is moved past it
            // so the loop does not see that quote again.
            bool hasDoubleQuote = (line[0] == DoubleQuoteChar);
            bool hasSingleQuote = false;

            int i = 0;

            // 項目先頭に開始引用符を含む場合は、処理をスキップ
            if (hasDoubleQuote)
            {
                i++;
            }

            for (; i < line.Length; i++)
            {
                char ch = line[i];

                if (hasDoubleQuote)
                {
                    switch (ch)
                    {
                        // Inside quotes, two adjacent double quotes stand for one literal quote
                        // and the second is skipped; a lone quote closes the quoted part. For
                        // "a""b" the field becomes a"b.
                        case DoubleQuoteChar:
                            if (i + 1 < line.Length && line[i + 1] == DoubleQuoteChar)
                            {
                                this.fieldBuilder.Append(ch);
                                i++;
                            }
                            else
                            {
                                hasDoubleQuote = false;
                            }
                            break;
                        case SingleQuoteChar:
                            this.fieldBuilder.Append(ch);
                            break;
                        // Commas inside double quotes belong to the value, so "a,b",c gives the
                        // two fields a,b and c.
                        case FieldSeparatorChar:
                            this.fieldBuilder.Append(ch);
                            break;
                        default:
                            this.fieldBuilder.Append(ch);
                            break;
                    }
                }
                else if (hasSingleQuote)
                {
                    // After a single quote, both kinds of quote stay in the value, and the mode
                    // ends at the next single quote. A comma still ends the field in this mode.
                    switch (ch)
                    {
                        case DoubleQuoteChar:
                            this.fieldBuilder.Append(ch);
                            break;
                        case SingleQuoteChar:
                            this.fieldBuilder.Append(ch);
                            hasSingleQuote = false;
                            break;
                        case FieldSeparatorChar:
                            this.row.Add(this.fieldBuilder.ToString());
                            this.fieldBuilder.Length = 0;
                            break;
                        default:
                            this.fieldBuilder.Append(ch);
                            break;
                    }
                }
                else
                {
                    switch (ch)
                    {
                        case DoubleQuoteChar:
                            // A double quote opens quoted mode only when the builder is empty,
                            // that is, at the start of a field. Elsewhere, as in ab"c, it is kept
                            // as a literal character.
                            if (this.fieldBuilder.Length == 0)
                            {
                                hasDoubleQuote = true;
                            }
                            else
                            {
                                this.fieldBuilder.Append(ch);
                            }
                            break;
                        case SingleQuoteChar:
                            this.fieldBuilder.Append(ch);
                            hasSingleQuote = true;
                            break;
                        // Each comma outside quotes closes the current field, so a trailing comma,
                        // as in a, yields a and then an empty last field.
                        case FieldSeparatorChar:
                            this.row.Add(this.fieldBuilder.ToString());
                            this.fieldBuilder.Length = 0;
                            break;
                        default:
                            this.fieldBuilder.Append(ch);
                            break;
                    }
                }
            }

            // The last field has no comma after it and is added here; the builder is then cleared
            // for the next line.
            this.row.Add(this.fieldBuilder.ToString());
            this.fieldBuilder.Length = 0;
        }

        #endregion
    }
}
