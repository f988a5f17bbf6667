/*
 * Wraps a Panel client between a horizontal and a vertical ScrollBar and keeps the three in step.
 * Layout measures the client's content, decides which bars show, places them on the bottom and
 * right edges, gives them the content size and gives the client the remaining area. Positions flow
 * both ways, from bars to Client.ScrollPosition and back, with two lock counters stopping each
 * update from echoing. The widget also scrolls by middle-button drag and by the wheel.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// スクロールバー付きのウィジェットのコンテナ部を表す<see cref="Widget"/> です。
	/// </summary>
	public class ScrollablePanel : Widget {
		private int scrollBarSizeXY;
		private LockCounter layoutLockCounter;
		private LockCounter scrollBarLockCounter;
		private LockCounter clientLockCounter;

		private bool dragScrolling;
		private Geometry.Vector2I dragScrollAnchor;
		private Geometry.Vector2I dragScrollOffset;

		/// <summary>
		/// スクロールバーが囲むコンテナ部を取得します。
		/// </summary>
		/// <returns>
		/// スクロールバーが囲むコンテナ部。
		/// </returns>
		public UI.Widgets.Panel Client {
			get;
			private set;
		}

		/// <summary>
		/// 横方向のスクロールバーを取得します。
		/// </summary>
		/// <returns>
		/// 横方向のスクロールバー。
		/// </returns>
		public ScrollBar HScrollBar {
			get;
			private set;
		}

		/// <summary>
		/// 縦方向のスクロールバーを取得します。
		/// </summary>
		/// <returns>
		/// 縦方向のスクロールバー。
		/// </returns>
		public ScrollBar VScrollBar {
			get;
			private set;
		}

		/// <summary>
		/// ドラッグしてスクロールすることを可能にするかどうかを取得または設定します。
		/// </summary>
		/// <returns>
		/// ドラッグしてスクロールする場合は <c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool UseDragScroll {
			get;
			set;
		}

		/// <summary>
		/// マウスホイールでスクロールすることを可能にするかどうかを取得または設定します。
		/// </summary>
		/// <returns>
		/// マウスホイールでスクロールする場合は <c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool UseWheelScroll {
			get;
			set;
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
		/// <see cref="ScrollablePanel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ScrollablePanel() {
			Clickable = true;
			ClickableWithWheel = true;
			scrollBarSizeXY = 15;
			layoutLockCounter = new LockCounter();
			scrollBarLockCounter = new LockCounter();
			clientLockCounter = new LockCounter();

			Client = new Panel();
			Client.ContentSizeChanged += Client_ContentSizeChanged;
			Client.ScrollPositionChanged += Client_ScrollPositionChanged;

			HScrollBar = new ScrollBar() { Size = new Geometry.Vector2I(0, scrollBarSizeXY), Orientation = ScrollOrientation.Horizontal };
			HScrollBar.ScrollPositionChanged += ScrollBar_ScrollPositionChanged;

			VScrollBar = new ScrollBar() { Size = new Geometry.Vector2I(scrollBarSizeXY, 0), Orientation = ScrollOrientation.Vertical };
			VScrollBar.ScrollPositionChanged += ScrollBar_ScrollPositionChanged;

			Children.Add(Client);
			Children.Add(HScrollBar);
			Children.Add(VScrollBar);
			// The rejecting handler is attached only after the client and bars are added, so these
			// three adds succeed and any later change to Children throws.
			Children.CollectionChanging += Children_CollectionChanging;

			// Owner is set last because the Panel's Owner setter reapplies its scroll position
			// through owner.HScrollBar and VScrollBar, which must already exist.
			Client.Owner = this;
			UseDragScroll = true;
			UseWheelScroll = true;
		}

		protected override void SetupRenderingContextCore() {
			var context = RenderingContext;

			if (context != null) {
				context.Colors.AppendColorName(this, "Background", "Workspace");
			}
		}

		protected override void PerformLayoutCore() {
			// Layout runs under layoutLockCounter, so Client_ContentSizeChanged does not start a
			// second Layout while this one is running.
			layoutLockCounter.Lock(
				delegate() {
					Layout();
				}
			);
		}

		protected override void MouseMoveCore(Widget target, Geometry.Vector2I point) {
			if (target == this) {
				if (dragScrolling) {
					// The new position is the start offset minus the pointer's travel, so the
					// content follows the pointer. Dragging 30 pixels down from offset 100 scrolls
					// to 70. Each bar clamps its own value and then pushes it to the client.
					var mouseOffset = point - dragScrollAnchor;
					HScrollBar.ScrollPosition = dragScrollOffset.X - mouseOffset.X;
					VScrollBar.ScrollPosition = dragScrollOffset.Y - mouseOffset.Y;

					var root = Root;

					if (root != null && root.MouseCapturedWidget != null && root.MouseCapturedWidget.MouseDragging) {
						root.MouseCapturedWidget.UpdateMouseDraggingOffset();
					}
				}
			}
		}

		protected override void MouseDownCore(Widget target, Geometry.Vector2I point, UI.Windows.MouseButton button) {
			if (target == this) {
				if (UseDragScroll && button == UI.Windows.MouseButton.Tertiary) {
					// A drag starts only while a bar is visible. The press point and the client's
					// position are recorded as the reference for MouseMoveCore.
					if (HScrollBar.Visible || VScrollBar.Visible) {
						dragScrolling = true;
						dragScrollAnchor = point;
						dragScrollOffset = Client.ScrollPosition;
					}
				}
			}
		}

		protected override void MouseUpCore(Widget target, Geometry.Vector2I point, UI.Windows.MouseButton button) {
			if (target == this) {
				dragScrolling = false;
			}
		}

		protected override void MouseWheelCore(Widget target, Geometry.Vector2I point, int notches) {
			if (target == this) {
				if (UseWheelScroll) {
					// The vertical bar takes the wheel when shown, and the horizontal one only
					// otherwise. Each notch moves a tenth of the page by integer division, so a
					// page of 85 moves 8 pixels.
					if (VScrollBar.Visible) {
						VScrollBar.ScrollPosition -= (VScrollBar.PageSize / 10) * notches;
					}
					else if (HScrollBar.Visible) {
						HScrollBar.ScrollPosition -= (HScrollBar.PageSize / 10) * notches;
					}
				}
			}
		}

		private void Layout() {
			var size = Size;
			int width = size.X - scrollBarSizeXY;
			int height = size.Y - scrollBarSizeXY;

			if (width <= 0 || height <= 0) {
				return;
			}

			// Padding is counted on both sides, so padding (5,5) grows the scrollable size by 10
			// each way.
			var clientContentSize = Client.MeasureContentSize() + Client.ContentPadding * 2;

			// Visibility is decided in two passes: first against the full size, then against the
			// size left after the other bar's thickness. For example, with size 200×100 and
			// content 190×150, the vertical bar shows (150 > 100), leaving width 185, so the
			// horizontal bar shows too (190 > 185).
			HScrollBar.Visible = clientContentSize.X > size.X;
			VScrollBar.Visible = clientContentSize.Y > size.Y;

			if (!HScrollBar.Visible && VScrollBar.Visible) {
				HScrollBar.Visible = clientContentSize.X > width;
			}

			if (!VScrollBar.Visible && HScrollBar.Visible) {
				VScrollBar.Visible = clientContentSize.Y > height;
			}

			// A bar spans its whole edge unless the other bar is visible. The client gets the area
			// not covered by visible bars, 185×85 in the example. Bars are positioned even while
			// hidden.
			var hScrollBarSize = new Geometry.Vector2I(VScrollBar.Visible ? width : size.X, scrollBarSizeXY);
			var vScrollBarSize = new Geometry.Vector2I(scrollBarSizeXY, HScrollBar.Visible ? height : size.Y);

			HScrollBar.Bounds = new Geometry.Rectangle2I(0, height, hScrollBarSize);
			VScrollBar.Bounds = new Geometry.Rectangle2I(width, 0, vScrollBarSize);
			HScrollBar.ScrollSize = clientContentSize.X;
			VScrollBar.ScrollSize = clientContentSize.Y;
			Client.Size = new Geometry.Vector2I(hScrollBarSize.X, vScrollBarSize.Y);
		}

		private void Children_CollectionChanging(object sender, PeltaRia.Collections.ObservableCollectionChangeEventArgs<Widget> e) {
			throw new System.InvalidOperationException("Cannot change the child widget collection.");
		}

		private void Client_ContentSizeChanged(object sender, System.EventArgs e) {
			if (layoutLockCounter.IsLocked) {
				return;
			}

			Layout();
		}

		private void Client_ScrollPositionChanged(object sender, System.EventArgs e) {
			if (clientLockCounter.IsLocked) {
				return;
			}

			// Holding scrollBarLockCounter here makes ScrollBar_ScrollPositionChanged ignore the
			// bar events these writes raise. clientLockCounter does the same in the other
			// direction.
			scrollBarLockCounter.Lock(
				delegate() {
					var scrollPosition = Client.ScrollPosition;

					HScrollBar.ScrollPosition = scrollPosition.X;
					VScrollBar.ScrollPosition = scrollPosition.Y;
				}
			);
		}

		private void ScrollBar_ScrollPositionChanged(object sender, System.EventArgs e) {
			if (scrollBarLockCounter.IsLocked) {
				return;
			}

			clientLockCounter.Lock(
				delegate() {
					Client.ScrollPosition = new Geometry.Vector2I(HScrollBar.ScrollPosition, VScrollBar.ScrollPosition);
				}
			);
		}
	}
}
