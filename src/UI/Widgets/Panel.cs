namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// ウィジェットのコンテナ部を表す<see cref="Widget"/> です。
	/// </summary>
	public class Panel : Widget, IScrollable {
		private ScrollablePanel owner;
		private Geometry.Vector2I scrollPosition;
		private Geometry.Vector2I contentPadding;

		/// <summary>
		/// パネルの親となっているスクロール可能なパネルを取得または設定します。
		/// </summary>
		/// <returns>
		/// スクロール可能なパネル。
		/// </returns>
		public ScrollablePanel Owner {
			get {
				return owner;
			}
			set {
				if (value != owner) {
					owner = value;

					ScrollPosition = scrollPosition;
				}
			}
		}

		/// <summary>
		/// 現在のスクロール位置を取得または設定します。このプロパティの既定値は<see cref="Geometry.Vector2I(int,int)"/>(0,0) です。
		/// </summary>
		/// <returns>
		/// 現在のスクロール位置。
		/// </returns>
		public Geometry.Vector2I ScrollPosition {
			get {
				return scrollPosition;
			}
			set {
				if (owner == null) {
					value = Geometry.Vector2I.Zero;
				}

				var result = value;

				if (owner != null) {
					var x = owner.HScrollBar.ClampScrollPosition(value.X);
					var y = owner.VScrollBar.ClampScrollPosition(value.Y);

					result = new Geometry.Vector2I(x, y);
				}

				if (result != scrollPosition) {
					scrollPosition = result;
					ClearBoundsCache();
					OnPropertyChanged(new PropertyChangeEventArgs("ScrollPosition"));
					OnScrollPositionChanged(System.EventArgs.Empty);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// スクロール用の内容の四方を囲む余白のサイズを取得または設定します。このプロパティの既定値は <see cref="Geometry.Vector2I(int,int)"/>(0,0) です。
		/// </summary>
		/// <returns>
		/// 余白のサイズ。
		/// </returns>
		public Geometry.Vector2I ContentPadding {
			get {
				return contentPadding;
			}
			set {
				if (value != contentPadding) {
					contentPadding = value;
					ClearBoundsCache();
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
		/// スクロール位置が変わった時に発生します。
		/// </summary>
		public event System.EventHandler ScrollPositionChanged;

		protected override void SetupRenderingContextCore() {
			var context = RenderingContext;

			if (context != null) {
				context.Colors.AppendColorName(this, "Background", "Window");
			}
		}

		/// <summary>
		/// <see cref="ScrollPositionChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している<see cref="System.EventArgs"/> 。
		/// </param>
		protected virtual void OnScrollPositionChanged(System.EventArgs e) {
			var h = ScrollPositionChanged;
			if (h != null) h(this, e);
		}

		/// <summary>
		/// <see cref="Panel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public Panel() {
		}
	}
}
