/*
 * Places each visible child of the widget at one of nine anchor points inside its own area, chosen
 * by the Alignment value. Changing Alignment calls PerformLayout, and PerformLayoutCore does the
 * placement. Child sizes are read but never changed; only Location is written.
 */
namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// 子ウィジェットをドッキングして配置する <see cref="Widget"/> です。
	/// </summary>
	public class DockLayout : Widget {
		private DockLayoutAlignment alignment;

		/// <summary>
		/// <see cref="DockLayout"/> が子ウィジェットをドッキングする際の配置を取得または設定します。既定値は <see cref="DockLayoutAlignment.MiddleCenter"/> です。
		/// </summary>
		/// <returns>
		/// <see cref="DockLayout"/> が子ウィジェットをドッキングする際の配置。
		/// </returns>
		public DockLayoutAlignment Alignment {
			get {
				return alignment;
			}
			set {
				if (value != alignment) {
					alignment = value;
					OnPropertyChanged(new PropertyChangeEventArgs("Alignment"));
					PerformLayout();
				}
			}
		}

		/// <summary>
		/// <see cref="DockLayout"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DockLayout() {
			alignment = DockLayoutAlignment.MiddleCenter;
		}

		protected override void PerformLayoutCore() {
			var size = Size;

			foreach (var child in Children) {
				// Null and hidden children are skipped and keep whatever location they already
				// had.
				if (child == null || !child.Visible) {
					continue;
				}

				var childSize = child.Size;
				// All six offsets come from the container size minus the child size. For example,
				// a 100×60 container and a 30×20 child give center 35, right 70, vcenter 20 and
				// bottom 40. A child larger than the container gets negative offsets, and the
				// integer division truncates odd differences toward zero.
				int left = 0, top = 0, center = (size.X - childSize.X) / 2, vcenter = (size.Y - childSize.Y) / 2, right = size.X - childSize.X, bottom = size.Y - childSize.Y;

				switch (alignment) {
					case DockLayoutAlignment.TopLeft:
						child.Location = new Geometry.Vector2I(left, top);
						continue;
					case DockLayoutAlignment.TopCenter:
						child.Location = new Geometry.Vector2I(center, top);
						continue;
					case DockLayoutAlignment.TopRight:
						child.Location = new Geometry.Vector2I(right, top);
						continue;
					case DockLayoutAlignment.MiddleLeft:
						child.Location = new Geometry.Vector2I(left, vcenter);
						continue;
					case DockLayoutAlignment.MiddleCenter:
						child.Location = new Geometry.Vector2I(center, vcenter);
						continue;
					case DockLayoutAlignment.MiddleRight:
						child.Location = new Geometry.Vector2I(right, vcenter);
						continue;
					case DockLayoutAlignment.BottomLeft:
						child.Location = new Geometry.Vector2I(left, bottom);
						continue;
					case DockLayoutAlignment.BottomCenter:
						child.Location = new Geometry.Vector2I(center, bottom);
						continue;
					case DockLayoutAlignment.BottomRight:
						child.Location = new Geometry.Vector2I(right, bottom);
						continue;
				}
			}
		}
	}
}
