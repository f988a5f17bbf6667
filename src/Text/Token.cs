/*
 * Holds a token's kind number and the text span it covers; Clone copies both, so the copy keeps
 * its values when the tokenizer later overwrites the original.
 */
using System;

namespace PeltaRia.Text {
    /// <summary>
    /// Represents a token.
    /// </summary>
    public class Token : ICloneable {

        /// <summary>
        /// 토큰 종류를 구한다.
        /// </summary>
        public int Kind { get; set; }

        /// <summary>
        /// 토큰이 점유하는 범위를 나타낸다.
        /// </summary>
        public TextSegment Body { get; set; }

        // ICloneable

        public object Clone () {
            return MemberwiseClone ();
        }
    }
}
