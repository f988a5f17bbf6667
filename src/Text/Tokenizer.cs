/*
 * Splits characters pulled from an ITextSource into tokens, each a longest run of characters
 * matched by the same TokenDefinition. Read takes characters one at a time, opens a token at the
 * first character some definition matches, widens it while that definition keeps matching, and
 * skips characters no definition matches. When a different definition takes over, the finished
 * token is published and the character is held in lastCharacter, so the next Read starts from it.
 * Definitions are tried in the order they were appended, and CurrentToken returns one Token
 * instance that each Read overwrites.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Text {

    /// <summary>
    /// Split the source to token.
    /// </summary>
    public class Tokenizer {

        private ITextSource source;
        /// <summary>
        /// Range of indexes to read; a zero length means no upper bound.
        /// </summary>
        private TextSegment sourceSegment;
        private Token currentToken;
        private List<TokenDefinition> tokenDefinitions;
        private TokenDefinition currentTokenDefinition;
        /// <summary>
        /// Index given to the next character; it advances only after a character is consumed.
        /// </summary>
        private int sourceIndex;
        /// <summary>
        /// A character already read from the source but not yet consumed, held until the next Read.
        /// </summary>
        private char? lastCharacter;
        private int currentTokenKind;
        private TextSegment currentTokenBody;

        /// <summary>
        /// Gets or sets a source.
        /// </summary>
        public ITextSource Source {
            get {
                return this.source;
            }

            set {
                if (value != this.source) {
                    this.source = value;
                    this.sourceIndex = this.sourceSegment.StartIndex;
                }
            }
        }

        /// <summary>
        /// Gets or sets a section to split tokens from the source.
        /// </summary>
        public TextSegment SourceSegment {
            get {
                return this.sourceSegment;
            }

            set {
                if (value != this.sourceSegment) {
                    this.sourceSegment = value;
                    this.sourceIndex = this.sourceSegment.StartIndex;
                }
            }
        }

        /// <summary>
        /// Gets a current token.
        /// </summary>
        public Token CurrentToken {
            get {
                // A zero-length body means no token, so null is returned; later reads update the
                // same instance, so callers keep a copy through Clone.
                return (this.currentToken.Body.Length > 0 ? this.currentToken : null);
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:Tokenizer"/> class.
        /// </summary>
        public Tokenizer() {
            this.tokenDefinitions = new List<TokenDefinition> ();
            this.currentToken = new Token ();
        }

        /// <summary>
        /// Clears token definitions.
        /// </summary>
        public void ClearDefinitions () {
            this.tokenDefinitions.Clear ();
        }

        /// <summary>
        /// Appends a token definition.
        /// </summary>
        /// <param name="definition">A new token definition to append.</param>
        public void AppendDefinition (TokenDefinition definition) {
            if (definition == null) {
                throw new ArgumentNullException ("definition");
            }

            this.tokenDefinitions.Add (definition);
        }

        /// <summary>
        /// Resets the tokenizer.
        /// </summary>
        public void Reset () {
            // Definitions and source are kept; only the segment, position, open token and held
            // character are cleared.
            this.sourceSegment = default (TextSegment);
            this.ResetCurrentToken ();
            this.sourceIndex = 0;
            this.lastCharacter = default (char?);
        }

        /// <summary>
        /// Finds the next token and moves on to it.
        /// </summary>
        /// <returns><value>True</value> if a next token was found; otherwise, <value>false</value>.</returns>
        public bool Read () {
            // Example: with letters as kind 2 and digits as kind 1 over "ab12", 'a' opens (0,1),
            // 'b' widens it to (0,2), and '1' publishes kind 2 with (0,2) and is held back. The
            // next Read opens (2,1) with '1', widens it with '2', and publishes kind 1 with (2,2)
            // when the source ends.
            this.ResetCurrentToken ();

            if (this.source == null) {
                return false;
            }

            // Runs while the index is inside the segment; a zero-length segment leaves it
            // unbounded, so reading stops only when the source runs out.
            while (this.sourceSegment.StartIndex <= this.sourceIndex && (this.sourceSegment.Length <= 0 || this.sourceIndex <= this.sourceSegment.EndIndex)) {
                // 현재 문자
                var currentCharValue = this.lastCharacter.GetValueOrDefault ();

                if (this.lastCharacter.HasValue) {
                    // 이전 입력을 사용하고 다시 초기화합니다.
                    this.lastCharacter = null;
                }
                else
                if (!this.source.ReadNext (out currentCharValue)) {
                    // 소스에서 더이상 읽을 문자가 없으면 빠져나갑니다.
                    break;
                }

                // 마지막 토큰에서 만든 토큰의 범위를 조정합니다.
                if (this.currentTokenDefinition != null) {

                    // Widening changes only currentTokenBody; the public token stays empty until
                    // UpdateCurrentToken copies it, so the check below does not return early.
                    var foundTokenDefinition = this.FindTokenDefinition (currentCharValue);
                    if (foundTokenDefinition == this.currentTokenDefinition) {
                        // 토큰 정의가 동일하면 범위를 넓힙니다.
                        this.currentTokenBody.Length++;
                    }
                    else {
                        // 찾은 토큰 정의가 다를 때는 현재 문자를 유지합니다.
                        this.UpdateCurrentToken ();
                        this.currentTokenDefinition = null;
                    }
                }

                // 토큰이 만들어지면 현재 문자를 유지하고, 루프를 빠져나갑니다.
                if (this.CurrentToken != null) {
                    // The held character is not counted twice: sourceIndex was not advanced for
                    // it, so the next Read gives it the same index.
                    this.lastCharacter = currentCharValue;
                    return true;
                }

                // 유지 중인 토큰의 정의가 없을 때, 새로 찾습니다.
                if (this.currentTokenDefinition == null) {
                    this.currentTokenDefinition = this.FindTokenDefinition (currentCharValue);
                    if (this.currentTokenDefinition != null) {
                        // 유지할 토큰의 단일 문자로 현재 토큰을 변경합니다.
                        this.currentTokenKind = this.currentTokenDefinition.Kind;
                        this.currentTokenBody = new TextSegment (this.sourceIndex, 1);
                    }
                }

                this.sourceIndex++;
            }

            // Publishes a token still open when the source or segment ends; with none open, the
            // reset body has length zero and false is returned.
            this.UpdateCurrentToken ();
            return this.CurrentToken != null;
        }

        private void ResetCurrentToken () {
            this.currentTokenDefinition = null;

            this.currentTokenKind = 0;
            this.currentTokenBody = default (TextSegment);

            this.UpdateCurrentToken ();
        }

        private void UpdateCurrentToken () {
            this.currentToken.Kind = this.currentTokenKind;
            this.currentToken.Body = this.currentTokenBody;
        }

        /// <summary>
        /// First match wins, so the order of appending decides between overlapping definitions.
        /// </summary>
        private TokenDefinition FindTokenDefinition (char character) {
            foreach (var definition in this.tokenDefinitions) {
                if (definition.Contains (character))
                    return definition;
            }
            return null;
        }
    }

}
