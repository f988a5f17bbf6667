/*
 * Loads the settings, runs the main form until it closes, then saves, so the saved uptime spans
 * the whole session.
 */
using System;
using System.Windows.Forms;
using PeltaRia.Games.Torrevan.UI;

namespace PeltaRia.Games.Torrevan
{
	/// <summary>
	/// プログラムの開始点を提供します。
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// 設定を読み込み、メインウィンドウを実行し、終了時に設定を保存します。
		/// </summary>
		[STAThread]
		private static void Main()
		{
			App app = new App();
			Application.Run(new MainForm(app));
			app.SaveSettings();
		}
	}
}
