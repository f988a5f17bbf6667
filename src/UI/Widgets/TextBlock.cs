namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// 文字列の表示を行う <see cref="Widget"/> を実装します。
	/// </summary>
	public class TextBlock : Widget {
		private string text;
		private UI.Text.IFontTool fontTool;

		/// <summary>
		/// テキストブロックが表示する文字列を取得または設定します。このプロパティの既定値は <see cref="string.Empty"/> です。
		/// </summary>
		/// <returns>
		/// テキストブロックが表示する文字列。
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
				
				if (value != text) {
					text = value;
					OnPropertyChanged(new PropertyChangeEventArgs("Text"));
					Invalidate();
				}
			}
		}

		/// <summary>
		/// テキストブロックの表示に使用されているフォントツールを取得または設定します。
		/// </summary>
		/// <returns>
		/// フォントツール。
		/// </returns>
		public UI.Text.IFontTool FontTool {
			get {
				return fontTool;
			}
			set {
				if (value != fontTool) {
					fontTool = value;
					OnPropertyChanged(new PropertyChangeEventArgs("FontTool"));
					Invalidate();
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
		/// <see cref="TextBlock"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TextBlock() {
			text = string.Empty;
		}
	}
}
