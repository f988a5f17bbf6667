/*
 * Lays children out one after another along Orientation, using a style each child must be given
 * through SetWidgetStyle. PerformLayoutCore makes two passes over Children. The first sums the
 * lengths of SizeFixed children and counts the Flexible ones. The second places them in list order
 * and stretches each across the other axis. A child with no registered style is skipped in both
 * passes, so it is neither moved nor given space.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// 子ウィジェットを一方向に並べて配置する <see cref="Widget"/> です。
	/// </summary>
	public class StackLayout : Widget {
		private StackLayoutOrientation orientation;
		private System.Collections.Generic.Dictionary<Widget, StackLayoutWidgetStyle> widgetStyles;

		/// <summary>
		/// <see cref="StackLayout"/> の子ウィジェットを配置する方向を取得または設定します。既定値は <see cref="StackLayoutOrientation.Horizontal"/> です。
		/// </summary>
		/// <returns>
		/// <see cref="StackLayout"/> の子ウィジェットを配置する方向。
		/// </returns>
		public StackLayoutOrientation Orientation {
			get {
				return orientation;
			}
			set {
				if (value != orientation) {
					orientation = value;
					OnPropertyChanged(new PropertyChangeEventArgs("Orientation"));
					PerformLayout();
				}
			}
		}

		/// <summary>
		/// <see cref="StackLayout"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public StackLayout() {
			orientation = StackLayoutOrientation.Horizontal;
			widgetStyles = new System.Collections.Generic.Dictionary<Widget, StackLayoutWidgetStyle>();
		}

		/// <summary>
		/// 子ウィジェットのレイアウトスタイルを設定します。
		/// </summary>
		/// <param name="target">
		/// 子ウィジェット。
		/// </param>
		/// <param name="style">
		/// レイアウトスタイル。
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="target"/> がnullです。
		/// </exception>
		public void SetWidgetStyle(Widget target, StackLayoutWidgetStyle style) {
			if (target == null) {
				throw new System.ArgumentNullException("target");
			}
			
			// Setting a style for the same widget again replaces the earlier one, and the layout
			// is then redone.
			if (widgetStyles.ContainsKey(target)) {
				widgetStyles[target] = style;
			}
			else {
				widgetStyles.Add(target, style);
			}

			PerformLayout();
		}

		protected override void PerformLayoutCore() {
			var size = Size;

			var sizeTotal = 0;
			var stretchCount = 0;

			foreach (var child in Children) {
				if (child == null || !child.Visible) {
					continue;
				}

				StackLayoutWidgetStyle style;

				if (!widgetStyles.TryGetValue(child, out style)) {
					continue;
				}

				switch (style) {
					case StackLayoutWidgetStyle.Flexible:
						stretchCount++;
						continue;
					case StackLayoutWidgetStyle.SizeFixed:
						break;
					default:
						continue;
				}

				switch (orientation) {
					case StackLayoutOrientation.Horizontal:
						sizeTotal += child.Size.X;
						continue;
					case StackLayoutOrientation.Vertical:
						sizeTotal += child.Size.Y;
						break;
				}
			}

			int extra = 0;
			
			switch (orientation) {
				case StackLayoutOrientation.Horizontal:
					// extra is the length left for Flexible children: a width of 300 with fixed
					// children of 50 and 70 leaves 180.
					extra = size.X - sizeTotal;
					break;
				case StackLayoutOrientation.Vertical:
					extra = size.Y - sizeTotal;
					break;
			}

			// When fixed children overflow the container, the method returns without moving any
			// child.
			if (extra < 0) {
				return;
			}

			// Flexible children share equally by integer division. 180 among 2 gives 90 each,
			// while 100 among 3 gives 33 each and leaves 1 pixel unused. With no flexible child
			// the share is 0.
			var stretchSize = stretchCount > 0 ? extra / stretchCount : 0;

			// offset advances by each placed child's length, so fixed 50, flexible, fixed 70 and
			// flexible, in that order, start at 0, 50, 140 and 210.
			int offset = 0;

			foreach (var child in Children) {
				if (child == null || !child.Visible) {
					continue;
				}

				StackLayoutWidgetStyle style;

				if (!widgetStyles.TryGetValue(child, out style)) {
					continue;
				}

				switch (style) {
					case StackLayoutWidgetStyle.Flexible:
						switch (orientation) {
							case StackLayoutOrientation.Horizontal:
								child.Bounds = new Geometry.Rectangle2I(offset, 0, stretchSize, size.Y);
								offset += stretchSize;
								continue;
							case StackLayoutOrientation.Vertical:
								child.Bounds = new Geometry.Rectangle2I(0, offset, size.X, stretchSize);
								offset += stretchSize;
								continue;
						}
						
						continue;
					case StackLayoutWidgetStyle.SizeFixed:
						switch (orientation) {
							case StackLayoutOrientation.Horizontal:
								// Fixed children keep their length along the axis but take the
								// full container size across it.
								child.Bounds = new Geometry.Rectangle2I(offset, 0, child.Size.X, size.Y);
								offset += child.Size.X;
								continue;
							case StackLayoutOrientation.Vertical:
								child.Bounds = new Geometry.Rectangle2I(0, offset, size.X, child.Size.Y);
								offset += child.Size.Y;
								break;
						}
						
						break;
				}
			}
		}
	}
}
