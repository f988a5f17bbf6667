/*
 * Reads characters from a TextReader through a reusable block buffer and hands them out one at a
 * time through ReadNext. When the buffer is empty, one Read call fills up to BufferCharCount
 * characters; each ReadNext takes the next one, and after the last one the buffer is marked empty
 * so the next call refills it. A Read that returns nothing, or throws because the reader is closed
 * or an I/O error occurs, ends the input. Changing the reader discards any unread buffered
 * characters.
 */
using System;
using System.IO;

namespace PeltaRia.Text {

    /// <summary>
    /// Represents a source of <see cref="T:TextReader"/>.
    /// </summary>
    public class StreamTextSource : ITextSource {

        private TextReader baseTextReader;

        // 내부 버퍼의 문자 개수
        private int bufferCharCount;

        // 내부 버퍼
        private char[] textBuffer;
        /// <summary>
        /// Characters filled by the last Read; 0 means the buffer is empty and must be refilled.
        /// </summary>
        private int textBufferLength;
        /// <summary>
        /// Index of the next unread character in the buffer.
        /// </summary>
        private int textBufferIndex;

        /// <summary>
        /// Gets or sets a <see cref="T:System.IO.TextReader" /> to read.
        /// </summary>
        public TextReader BaseTextReader {
            get {
                return this.baseTextReader;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException ("value");
                }

                // Delete text buffer if the input stream is changed.
                if (value != this.baseTextReader) {
                    this.baseTextReader = value;
                    this.ClearTextBuffer ();
                }
            }
        }

        /// <summary>
        /// Gets or sets the buffer character count.
        /// </summary>
        public int BufferCharCount {
            get {
                return this.bufferCharCount;
            }

            set {
                // Must be positive; a new size takes effect at the next refill, when the array is
                // reallocated.
                if (value <= 0) {
                    throw new ArgumentOutOfRangeException ("value");
                }

                this.bufferCharCount = value;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:StreamTextSource"/> class.
        /// </summary>
        /// <param name="baseTextReader">A <see cref="T:System.IO.TextReader"/> to read.</param>
        public StreamTextSource ( TextReader baseTextReader ) {
            if (baseTextReader == null) {
                throw new ArgumentNullException ("baseTextReader");
            }

            this.baseTextReader = baseTextReader;
            this.bufferCharCount = 512;
        }

        // ITextSource

        public bool ReadNext (out char character) {

            //입력 버퍼가 비었으면 입력합니다.
            if (this.textBufferLength <= 0) {

                // 텍스트 버퍼 생성 및 초기화
                if (this.textBuffer == null || this.textBuffer.Length != this.bufferCharCount) {
                    // Reallocated only when missing or resized, so normal refills reuse the same
                    // array.
                    this.textBuffer = new char[this.bufferCharCount];
                }

                // 입력
                try {
                    this.textBufferLength = this.baseTextReader.Read (this.textBuffer, 0, this.textBuffer.Length);
                }
                catch (ObjectDisposedException) {
                    // TextReader가 이미 닫힘.
                }
                catch (IOException) {
                }
            }

            // 입력 버퍼의 현재 위치에서 문자를 읽음
            if (this.textBufferIndex < this.textBufferLength) {
                character = this.textBuffer [this.textBufferIndex];
                ++this.textBufferIndex;

                // 입력 버퍼가 비었으면 텍스트 버퍼를 삭제합니다.
                if (this.textBufferIndex >= this.textBufferLength) {
                    this.ClearTextBuffer ();
                }

                return true;
            }
            else {
                character = '\0';
                return false;
            }
        }

        private void ClearTextBuffer () {
            this.textBufferLength = 0;
            this.textBufferIndex = 0;
        }
    }

}
