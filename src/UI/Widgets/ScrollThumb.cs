namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// スクロールバーのサムを表す <see cref="Widget"/> です。
	/// </summary>
	public class ScrollThumb : Widget {
		/// <summary>
		/// <see cref="ScrollThumb"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ScrollThumb() {
			Clickable = true;
			Draggable = true;
		}
	}
}
