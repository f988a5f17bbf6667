using System.Drawing;

namespace PeltaRia.Games.Torrevan
{
	/// <summary>
	/// メインウィンドウの設定データを扱います。
	/// </summary>
	internal sealed class MainWindowSettings
	{
		/// <summary>
		/// ウィンドウの位置を取得または設定します。
		/// </summary>
		/// <returns>ウィンドウの位置</returns>
		public Point Location { get; set; }

		/// <summary>
		/// ウィンドウを常に手前に表示するかどうかを取得または設定します。
		/// </summary>
		/// <returns>常に手前に表示するかどうか</returns>
		public bool StayOnTop { get; set; }

		/// <summary>
		/// マウスが重なったときにウィンドウを隠すかどうかを取得または設定します。
		/// </summary>
		/// <returns>マウスが重なったときに隠すかどうか</returns>
		public bool HideOnMouseOver { get; set; }

		/// <summary>
		/// ウィンドウを画面の端に吸着させるかどうかを取得または設定します。
		/// </summary>
		/// <returns>画面の端に吸着させるかどうか</returns>
		public bool SnapToScreenEdges { get; set; }

		/// <summary>
		/// ウィンドウの位置を固定するかどうかを取得または設定します。
		/// </summary>
		/// <returns>位置を固定するかどうか</returns>
		public bool LockPosition { get; set; }
	}
}
