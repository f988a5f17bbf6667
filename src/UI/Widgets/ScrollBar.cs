/*
 * Tracks a scroll offset along one axis, kept between 0 and ScrollSize minus PageSize, where
 * PageSize is the bar's own length. UpdateThumb sizes and places a ScrollThumb child from the
 * ratio of PageSize to ScrollSize. Mouse presses and moves on the bar, and moves of the thumb
 * itself, map a pixel offset back to a position through UpdateScrollPosition. thumbLockCounter
 * stops the thumb placement made by UpdateThumb from feeding back as a user drag.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// スクロールバーを表す <see cref="Widget"/> です。
	/// </summary>
	public class ScrollBar : Widget {
		#region フィールド
		private ScrollOrientation orientation;
		private int scrollPosition;
		private int scrollSize;

		private LockCounter thumbLockCounter;
		private ScrollThumb thumb;
		#endregion

		#region プロパティ
		/// <summary>
		/// スクロールの方向を取得または設定します。このプロパティの既定値は <see cref="ScrollOrientation.Vertical"/> です。
		/// </summary>
		/// <returns>
		/// スクロールの方向。
		/// </returns>
		public ScrollOrientation Orientation {
			get {
				return orientation;
			}
			set {
				if (value != orientation) {
					orientation = value;
					OnPropertyChanged(new PropertyChangeEventArgs("Orientation"));
					UpdateThumb();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// スクロールバーの位置を取得または設定します。このプロパティの既定値は 0 です。
		/// </summary>
		/// <returns>
		/// スクロールバーの位置。
		/// </returns>
		public int ScrollPosition {
			get {
				return scrollPosition;
			}
			set {
				// Every write passes through ClampScrollPosition, so the stored value is always in
				// range. Events, the thumb update and the repaint run only when the clamped value
				// actually differs.
				var result = ClampScrollPosition(value);
				
				if (result != scrollPosition) {
					scrollPosition = result;
					OnPropertyChanged(new PropertyChangeEventArgs("ScrollPosition"));
					OnScrollPositionChanged(System.EventArgs.Empty);
					UpdateThumb();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// スクロールの最大値を取得または設定します。このプロパティの既定値は 0 です。
		/// </summary>
		/// <returns>
		/// スクロールの最大値。
		/// </returns>
		public int ScrollSize {
			get {
				return scrollSize;
			}
			set {
				if (value != scrollSize) {
					var diff = value - scrollSize;
					scrollSize = value;
					OnPropertyChanged(new PropertyChangeEventArgs("ScrollSize"));
					OnScrollSizeChanged(System.EventArgs.Empty);

					// A nonzero position is shifted by the change in size: content growing from
					// 400 to 450 moves position 100 to 150, then clamps it. A position of 0 stays
					// at the start. Once content no longer exceeds the page, the position is reset
					// to 0.
					if (scrollPosition > 0) {
						ScrollPosition += diff;
					}

					if (scrollSize <= PageSize) {
						ScrollPosition = 0;
					}

					UpdateThumb();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// スクロールバー自身が表示されている範囲の長さを取得します。
		/// </summary>
		/// <returns>
		/// スクロールバーが表示されている範囲の長さ。
		/// </returns>
		public int PageSize {
			get {
				switch (orientation) {
					case ScrollOrientation.Vertical:
						return Size.Y;
					default:
						return Size.X;
				}
			}
		}
		#endregion

		#region イベント
		/// <summary>
		/// スクロールの位置が変わった時に発生します。
		/// </summary>
		public event System.EventHandler ScrollPositionChanged;

		/// <summary>
		/// スクロールの最大値が変わった時に発生します。
		/// </summary>
		public event System.EventHandler ScrollSizeChanged;
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// <see cref="ScrollBar"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ScrollBar() {
			Clickable = true;
			ClickableWithWheel = true;
			orientation = ScrollOrientation.Vertical;
			thumbLockCounter = new LockCounter();
			thumb = new ScrollThumb();
			thumb.LocationChanged += thumb_LocationChanged;
			Children.Add(thumb);
			UpdateThumb();
		}

		/// <summary>
		/// 指定したスクロールの位置を範囲内に収める補正を行い返します。
		/// </summary>
		/// <param name="value">
		/// スクロールの位置。
		/// </param>
		/// <returns>
		/// 補正後のスクロールの位置。
		/// </returns>
		public int ClampScrollPosition(int value) {
			// ScrollSize 400 and PageSize 100 give max 300, so 350 becomes 300 and -10 becomes 0.
			// When content fits (max ≤ 0), the result is 0 for any input.
			int max = scrollSize - PageSize;

			if (max <= 0) {
				return 0;
			}

			return MathUtil.Clamp(value, 0, max);
		}
		#endregion

		#region 内部メソッド
		protected override void ChangeSizeCore() {
			MaximumContentSize = Size;
			UpdateThumb();
			// Reassigning the current position re-clamps it against the new PageSize after a
			// resize.
			ScrollPosition = scrollPosition;
		}

		protected override void MouseMoveCore(Widget target, Geometry.Vector2I point) {
			if (target == this && MouseCaptured) {
				UpdateScrollPosition(point - LocationOnScreen);
			}
		}

		protected override void MouseDownCore(Widget target, Geometry.Vector2I point, UI.Windows.MouseButton button) {
			if (target == this && MouseCaptured) {
				UpdateScrollPosition(point - LocationOnScreen);
			}
		}

		protected override void MouseWheelCore(Widget target, Geometry.Vector2I point, int notches) {
			if (target == this || target == thumb) {
				// One wheel notch moves a whole page, and positive notches move toward position 0.
				ScrollPosition -= PageSize * notches;
			}
		}

		/// <summary>
		/// <see cref="ScrollPositionChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している <see cref="System.EventArgs"/> 。
		/// </param>
		protected virtual void OnScrollPositionChanged(System.EventArgs e) {
			var h = ScrollPositionChanged;
			if (h != null) h(this, e);
		}

		/// <summary>
		/// <see cref="ScrollSizeChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している <see cref="System.EventArgs"/> 。
		/// </param>
		protected virtual void OnScrollSizeChanged(System.EventArgs e) {
			var h = ScrollSizeChanged;
			if (h != null) h(this, e);
		}

		private void UpdateScrollPosition(Geometry.Vector2I point) {
			int pageSize = PageSize;

			if (pageSize <= 0) {
				return;
			}

			int p = 0;

			switch (orientation) {
				case ScrollOrientation.Vertical:
					p = point.Y;
					break;
				default:
					p = point.X;
					break;
			}

			// The pointer's offset along the bar is scaled to content units. With PageSize 100 and
			// ScrollSize 400, a press 25 pixels in gives position 100, and UpdateThumb then draws
			// the thumb's leading edge at 25.
			ScrollPosition = (int)System.Math.Round(((double)p / pageSize) * scrollSize);
		}

		private void UpdateThumb() {
			thumbLockCounter.Lock(
				delegate() {
					int pageSize = PageSize;
					// The thumb is shown only when content is longer than a positive page. Its
					// location and length are the position and the page scaled by
					// PageSize/ScrollSize: page 100, size 400 and position 100 give a thumb at 25
					// that is 25 long.
					thumb.Visible = pageSize > 0 && scrollSize > pageSize;
					double thumbRate = thumb.Visible ? ((double)pageSize / scrollSize) : 1;
					int thumbLocation = (int)System.Math.Round(scrollPosition * thumbRate);
					int thumbSize = (int)System.Math.Round(pageSize * thumbRate);

					switch (orientation) {
						case ScrollOrientation.Vertical:
							thumb.Bounds = new Geometry.Rectangle2I(0, thumbLocation, Size.X, thumbSize);
							break;
						default:
							thumb.Bounds = new Geometry.Rectangle2I(thumbLocation, 0, thumbSize, Size.Y);
							break;
					}
				}
			);
		}

		private void thumb_LocationChanged(object sender, System.EventArgs e) {
			// Thumb moves made by UpdateThumb run under this lock and are ignored, so only other
			// moves, such as a drag, change the position.
			if (thumbLockCounter.IsLocked) {
				return;
			}

			UpdateScrollPosition(thumb.Location);
		}
		#endregion
	}
}
