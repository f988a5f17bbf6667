/*
 * Shows a string as a set of TextBlock children built by a TextBlockManager, and sizes itself to
 * fit them. Setting Text, assigning FontTool, or a FontChanged event from the current font tool
 * all lead to UpdateTextBlocks, which replaces every child and then recomputes Size. The font tool
 * is stored on the manager's TextLineBuilder, not in this class, so the constructor must create
 * that builder before FontTool can be read.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// ウィジェットのラベルを表す<see cref="Widget"/> です。
	/// </summary>
	public class Label : Widget {
		private TextBlockManager textBlockManager;
		private string text;

		/// <summary>
		/// ラベルの文字列を取得または設定します。このプロパティの既定値は <see cref="string.Empty"/> です。
		/// </summary>
		/// <returns>
		/// ラベルの文字列。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// この操作をしようとしたときの値はnullです。
		/// </exception>
		public string Text {
			get {
				return text;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("value");
				}

				// Assigning the same text again does nothing, so no notification or rebuild
				// happens.
				if (value != text) {
					text = value;
					OnPropertyChanged(new PropertyChangeEventArgs("Text"));
					UpdateTextBlocks();
				}
			}
		}

		/// <summary>
		/// ラベルの表示に使用されているフォントツールを取得または設定します。
		/// </summary>
		/// <returns>
		/// フォントツール。
		/// </returns>
		public PeltaRia.UI.Text.IFontTool FontTool {
			get {
				return textBlockManager.TextLineBuilder.FontTool;
			}
			set {
				// The old tool's FontChanged handler is removed before the new one is attached.
				// Only the tool in use can trigger rebuilds, and a replaced tool keeps no handler
				// pointing at this label.
				if (value != FontTool) {
					if (textBlockManager.TextLineBuilder.FontTool != null) {
						textBlockManager.TextLineBuilder.FontTool.FontChanged -= FontTool_FontChanged;
					}
					
					textBlockManager.TextLineBuilder.FontTool = value;

					if (textBlockManager.TextLineBuilder.FontTool != null) {
						textBlockManager.TextLineBuilder.FontTool.FontChanged += FontTool_FontChanged;
					}

					OnPropertyChanged(new UI.Widgets.PropertyChangeEventArgs("FontTool"));
					UpdateTextBlocks();
				}
			}
		}

		/// <summary>
		/// ウィジェットの背景色を取得または設定します。このプロパティの既定値は <see cref="PeltaRia.Media.Argb32Color.Transparent"/> です。
		/// </summary>
		/// <returns>
		/// パックド32bit ARGB形式で表された背景色。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// この操作をしようとしたときの値はnullです。
		/// </exception>
		public PeltaRia.Media.Argb32Color BackgroundColor {
			get {
				return GetColorProperty("Background");
			}
			set {
				SetColorProperty("Background", value);
			}
		}

		/// <summary>
		/// ウィジェットの前景色を取得または設定します。このプロパティの既定値は <see cref="PeltaRia.Media.Argb32Color.Black"/> です。
		/// </summary>
		/// <returns>
		/// パックド32bit ARGB形式で表された前景色。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// この操作をしようとしたときの値はnullです。
		/// </exception>
		public PeltaRia.Media.Argb32Color ForegroundColor {
			get {
				return GetColorProperty("Foreground");
			}
			set {
				SetColorProperty("Foreground", value);
			}
		}

		/// <summary>
		/// <see cref="Label"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public Label() {
			textBlockManager = new TextBlockManager();
			textBlockManager.TextLineBuilder = new UI.Text.TextLineBuilder();
			text = string.Empty;
		}

		protected override void SetupRenderingContextCore() {
			var context = RenderingContext;

			if (context != null) {
				context.Colors.AppendColorName(this, "Foreground", "WindowText");
			}
		}

		private void UpdateTextBlocks() {
			// The children are cleared and re-added inside SuspendLayout so the swap happens as
			// one batch. Passing int.MaxValue as the width means the width limit never comes into
			// play. Each block is given the label's font tool because CreateBlocks builds blocks
			// with only Bounds and Text.
			SuspendLayout(
				delegate() {
					Children.Clear();
					var blocks = textBlockManager.CreateBlocks(text, int.MaxValue);
					foreach (var block in blocks) {
						block.FontTool = FontTool;
						Children.Add(block);
					}
				}
			);

			var contentSize = ContentSize;

			// With no content (empty text, or no font tool so no blocks were made), the label
			// keeps zero width but the height of one line from the font tool, or 0 when there is
			// none.
			if (contentSize.IsZero) {
				Size = new Geometry.Vector2I(0, FontTool == null ? 0 : FontTool.LineHeight);
			}
			else {
				Size = contentSize;
			}
		}

		private void FontTool_FontChanged(object sender, System.EventArgs e) {
			UpdateTextBlocks();
		}
	}
}
