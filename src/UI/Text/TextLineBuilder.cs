/*
 * Breaks text into display lines no wider than a pixel width, measuring characters through
 * FontTool. GetPhysicalLines splits the text into logical lines, computes every tab's width up
 * front with MeasureTabs, then adds up character widths; when the next character would overflow,
 * it breaks either at the start of the word holding that character (if WordWrap is on and the word
 * fits alone) or right before the character. Words and space/tab delimiters come from a Tokenizer
 * reading a StringTextSource, both kept in fields and reset on each call. Each TextLine carries
 * the widths of the tabs inside it, gathered by GetTabWidths.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Text;

namespace PeltaRia.UI.Text {
	public class TextLineBuilder {
		private enum TokenKind {
			Unknown,
			Delimiter,
			Word,
		}

		/// <summary>
		/// Tab stop interval counted in space widths; default 4.
		/// </summary>
		private int tabStopSpace;
		private StringTextSource textSource;
		private Tokenizer tokenizer;

		public IFontTool FontTool {
			get;
			set;
		}
		public int TabStopSpace {
			get { return this.tabStopSpace; }
			set {
				if (value <= 0) {
					throw new ArgumentOutOfRangeException("value");
				}

				this.tabStopSpace = value;
			}
		}
		public bool WordWrap {
			get;
			set;
		}

		public TextLineBuilder() {
			this.tabStopSpace = 4;
			this.WordWrap = true;
			this.textSource = new StringTextSource(string.Empty);
			this.tokenizer = new Tokenizer() { Source = this.textSource };
			this.tokenizer.AppendDefinition(new TokenDefinition((int)TokenKind.Delimiter, TokenDefinition.GetRanges(new[] { ' ', '\t' })));
			this.tokenizer.AppendDefinition(new TokenDefinition((int)TokenKind.Word));
		}

		public TextLine[] GetPhysicalLines(string source, int width) {
			if (width <= 0) {
				throw new ArgumentOutOfRangeException("width");
			}
			// No font or empty text gives an empty array, not one empty line.
			if (this.FontTool == null || string.IsNullOrEmpty(source)) {
				return new TextLine[0];
			}

			TextSegment[] lines = TextUtil.GetLines(source);
			var tabs = this.MeasureTabs(source, lines);
			var tabWidths = new List<int>();
			var result = new List<TextLine>();

			this.textSource.Text = source;
			this.tokenizer.Reset();
			{
				var tokens = new List<Token>();

				foreach (var line in lines) {
					// Tokens are needed only to find word boundaries, so they are read only when
					// WordWrap is on.
					if (line.Length > 0 && this.WordWrap) {
						// 単語ラップする場合は、最初に、純粋な単語の区間のみ抜き出しておく。
						tokens.Clear();
						this.textSource.Position = line.StartIndex;
						this.tokenizer.Reset();
						this.tokenizer.SourceSegment = line;
						while (this.tokenizer.Read()) {
							tokens.Add((Token)this.tokenizer.CurrentToken.Clone());
						}
					}

					// entryIndex is where the current physical line starts; curWidth is its width
					// so far.
					int entryIndex = line.StartIndex;
					int curWidth = 0;
					int index;

					if (line.Length > 0) {
						Predicate<Token> selector = null;

						index = line.StartIndex;
						while (index <= line.EndIndex) {
							int charWidth = source[index] == '\t' ? tabs[index] : this.FontTool.MeasureWidth(source[index]);
							int nextWidth = curWidth + charWidth;
							if (nextWidth > width) {
								// One character wider than the whole width on an empty line stops
								// the loop; the rest of the logical line is then emitted as one
								// last, overflowing line.
								if (curWidth == 0) {
									break;
								}

								// 単語ラップ可能で、なおかつ分割単語の先頭文字に行きつく前に最大幅を超えた時は行を分割。
								bool splitAtWord = false;
								if (this.WordWrap) {
									// 単語ラップの場合、可能であれば、単語単位に分割する。
									Token token;
									if (selector == null) {
										// The lambda captures the variable index, so later calls
										// test the current index, not the one at creation.
										selector = t => t.Body.Contains(index);
									}
									if ((token = tokens.Find(selector)) != null) {
										if (token.Kind == (int)TokenKind.Word) {
											var wordSource = token.Body;
											int wordWidth;
											if (wordSource.StartIndex > entryIndex && GetWidth(source, wordSource, this.FontTool, tabs, width, out wordWidth) && wordWidth <= width) {
												var wrappedLine = new TextSegment(entryIndex, wordSource.StartIndex - entryIndex);
												GetTabWidths(tabWidths, tabs, source, wrappedLine);
												result.Add(new TextLine(wrappedLine, tabWidths.ToArray()));

												entryIndex = wordSource.StartIndex;
												curWidth = wordWidth;
												index = wordSource.EndIndex + 1;
												splitAtWord = true;
											}
										}
									}
								}
								// index is not advanced, so the overflowing character is measured
								// again on the new, empty line.
								if (!splitAtWord) {
									var wrappedLine = new TextSegment(entryIndex, index - entryIndex);
									GetTabWidths(tabWidths, tabs, source, wrappedLine);
									result.Add(new TextLine(wrappedLine, tabWidths.ToArray()));

									entryIndex = index;
									curWidth = 0;
								}
							}
							else {
								curWidth = nextWidth;
								index++;
							}
						}
					}

					// Rest of the logical line; an empty logical line yields one empty TextLine.
					var lastLine = new TextSegment(entryIndex, line.StartIndex + line.Length - entryIndex);
					GetTabWidths(tabWidths, tabs, source, lastLine);
					result.Add(new TextLine(lastLine, tabWidths.ToArray()));
				}
			}

			return result.ToArray();
		}

		private IDictionary<int, int> MeasureTabs(string source, TextSegment[] segments) {
			// Pixel width of one tab stop: space width times tabStopSpace.
			int tabWidth = this.FontTool.MeasureWidth(' ') * this.tabStopSpace;
			var result = new Dictionary<int, int>();

			foreach (var segment in segments) {
				for (int i = 0; i < segment.Length; i++) {
					int index = segment.StartIndex + i;
					if (source[index] == '\t') {
						int tabUnit = 0;
						// Walks back to the previous tab or line start, keeping the run width
						// modulo tabWidth, and the tab fills up to the next stop. E.g. tabWidth 32
						// and 40 pixels before the tab: tabUnit ends at 8, so the tab is 24 wide;
						// a tab at line start is 32.
						for (int j = index - 1; segment.Contains(j); j--) {
							if (source[j] == '\t') {
								break;
							}

							tabUnit += this.FontTool.MeasureWidth(source[j]);
							if (tabUnit >= tabWidth) {
								tabUnit -= tabWidth;
							}
						}

						result.Add(index, tabWidth - tabUnit);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Stops and returns false once the sum passes max; result then holds the partial sum.
		/// </summary>
		private static bool GetWidth(string source, TextSegment segment, IFontTool tool, IDictionary<int, int> tabs, int max, out int result) {
			result = 0;

			for (int i = 0; i < segment.Length; i++) {
				int index = segment.StartIndex + i;
				result += source[index] == '\t' ? tabs[index] : tool.MeasureWidth(source[index]);

				if (result > max) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The container is reused across lines and cleared here; callers copy it with ToArray.
		/// </summary>
		private static void GetTabWidths(IList<int> container, IDictionary<int, int> tabs, string source, TextSegment segment) {
			container.Clear();

			for (int i = 0; i < segment.Length; i++) {
				int index = segment.StartIndex + i;
				if (source[index] == '\t') {
					container.Add(tabs[index]);
				}
			}
		}
	}
}
