/*
 * Splits a string into positioned TextBlock widgets, one per word or symbol run. It uses a
 * TextLineBuilder to get lines and measure characters, and a Tokenizer to split each line. The
 * tokenizer reads from a shared StringTextSource, so CreateBlocks must load the source text and
 * position it at each line before reading tokens. Spaces and tabs produce no block; they only
 * advance the horizontal cursor.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// <see cref="PeltaRia.UI.Widgets.TextBlock"/> クラスの配列を自動作成する機能を提供します。
	/// </summary>
	public class TextBlockManager {
		private enum TokenKind {
			Unknown,
			Whitespace,
			WhitespaceJa,
			Tab,
			Symbol,
			Word
		}

		private PeltaRia.Text.StringTextSource textSource;
		private PeltaRia.Text.Tokenizer tokenizer;

		/// <summary>
		/// テキスト行の作成に使用されているテキスト行ビルダを取得または設定します。
		/// </summary>
		/// <returns>
		/// テキスト行ビルダ。
		/// </returns>
		public UI.Text.TextLineBuilder TextLineBuilder {
			get;
			set;
		}

		/// <summary>
		/// <see cref="TextBlockManager"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TextBlockManager() {
			textSource = new PeltaRia.Text.StringTextSource(string.Empty);
			tokenizer = new PeltaRia.Text.Tokenizer();
			tokenizer.Source = textSource;
			// The token classes are ASCII space, full-width space, tab, and three ASCII ranges
			// covering punctuation and digits. The last definition has no character ranges and is
			// added after all the others.
			tokenizer.AppendDefinition(new PeltaRia.Text.TokenDefinition((int)TokenKind.Whitespace, new PeltaRia.Text.CharacterRange[] { new PeltaRia.Text.CharacterRange(' ') }));
			tokenizer.AppendDefinition(new PeltaRia.Text.TokenDefinition((int)TokenKind.WhitespaceJa, new PeltaRia.Text.CharacterRange[] { new PeltaRia.Text.CharacterRange('　') }));
			tokenizer.AppendDefinition(new PeltaRia.Text.TokenDefinition((int)TokenKind.Tab, new PeltaRia.Text.CharacterRange[] { new PeltaRia.Text.CharacterRange('\t') }));
			tokenizer.AppendDefinition(new PeltaRia.Text.TokenDefinition((int)TokenKind.Symbol, new PeltaRia.Text.CharacterRange[] { new PeltaRia.Text.CharacterRange('!', '@'), new PeltaRia.Text.CharacterRange('[', '_'), new PeltaRia.Text.CharacterRange('{', '~') }));
			tokenizer.AppendDefinition(new PeltaRia.Text.TokenDefinition((int)TokenKind.Word));
		}

		/// <summary>
		/// 指定した文字列を配置する <see cref="PeltaRia.UI.Widgets.TextBlock"/> クラスの配列を作成します。
		/// </summary>
		/// <param name="source">
		/// 配置する文字列。
		/// </param>
		/// <param name="width">
		/// 配置の横幅。
		/// </param>
		/// <returns>
		/// <see cref="PeltaRia.UI.Widgets.TextBlock"/> クラスの配列。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="source"/> がnullです。
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// <paramref name="width"/> が0以下です。
		/// </exception>
		public TextBlock[] CreateBlocks(string source, int width) {
			if (source == null) {
				throw new System.ArgumentNullException("source");
			}

			if (width <= 0) {
				throw new System.ArgumentOutOfRangeException("width");
			}

			// Empty text, or a missing builder or font tool, yields an empty array rather than an
			// error.
			if (string.IsNullOrEmpty(source)) {
				return new TextBlock[] {};
			}

			if (TextLineBuilder == null) {
				return new TextBlock[] { };
			}

			if (TextLineBuilder.FontTool == null) {
				return new TextBlock[] { };
			}

			var result = new System.Collections.Generic.List<TextBlock>();
			textSource.Text = source;
			int lineHeight = TextLineBuilder.FontTool.LineHeight;
			int x = 0;
			int y = 0;
			var lines = TextLineBuilder.GetPhysicalLines(source, width);

			foreach (var line in lines) {
				var body = line.Body;

				if (body.Length > 0) {
					// Position, Reset and SourceSegment are set for every line so reading starts
					// at this line's body.
					textSource.Position = body.StartIndex;
					tokenizer.Reset();
					tokenizer.SourceSegment = body;
					int logicalIndex = 0;

					while (tokenizer.Read()) {
						var token = tokenizer.CurrentToken;
						var tokenBody = token.Body;
						var kind = (TokenKind)token.Kind;

						switch (kind) {
							case TokenKind.Whitespace:
								// Spaces add the width of one space per character, so with 4-pixel
								// spaces, two spaces move x by 8.
								x += TextLineBuilder.FontTool.MeasureWidth(' ') * tokenBody.Length;
								break;
							case TokenKind.WhitespaceJa:
								x += TextLineBuilder.FontTool.MeasureWidth('　') * tokenBody.Length;
								break;
							case TokenKind.Tab:
								// Each tab adds the width the line reports from GetTabWidth for
								// its index.
								for (int i = 0; i < tokenBody.Length; i++) {
									x += line.GetTabWidth(logicalIndex + i);
								}

								logicalIndex += tokenBody.Length;
								break;
							case TokenKind.Symbol:
							case TokenKind.Word:
								int tokenWidth = 0;

								// A run's width is the sum of its characters' widths. With 'a' and
								// 'b' 6 pixels each, "ab" at x 0 becomes a block 12 wide and
								// lineHeight tall, and the next text starts at 12.
								for (int i = 0; i < tokenBody.Length; i++) {
									tokenWidth += TextLineBuilder.FontTool.MeasureWidth(source[tokenBody.StartIndex + i]);
								}

								result.Add(new TextBlock() { Bounds = new Geometry.Rectangle2I(x, y, tokenWidth, lineHeight), Text = tokenBody.GetSubstring(source) });
								x += tokenWidth;
								break;
						}
					}
				}

				// Every line, including one with an empty body, moves y down by one line height
				// and resets x to 0.
				x = 0;
				y += lineHeight;
			}

			return result.ToArray();
		}
	}
}
