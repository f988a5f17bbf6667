/*
 * Loads the user's settings when an instance is constructed and counts each construction as one
 * startup. SaveSettings writes the settings back after adding the time since construction to the
 * total uptime. The path is fixed at construction, so loading and saving use the same file. A
 * missing file leaves the default settings in place and HasSettings false.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PeltaRia.IO;

namespace PeltaRia.Games.Torrevan
{
	/// <summary>
	/// アプリケーションの情報と設定データを扱います。
	/// </summary>
	internal sealed class App : AppInfo
	{
		private readonly string settingsPath;
		/// <summary>
		/// Started at construction, so the uptime added on save covers the whole life of this
		/// instance.
		/// </summary>
		private readonly Stopwatch uptime = Stopwatch.StartNew();

		/// <summary>
		/// 設定データを取得します。
		/// </summary>
		/// <returns>設定データ</returns>
		public Settings Settings { get; private set; }

		/// <summary>
		/// 設定ファイルを読み込んだかどうかを取得します。
		/// </summary>
		/// <returns>設定ファイルを読み込んだかどうか</returns>
		public bool HasSettings { get; private set; }

		/// <summary>
		/// プログラムのあるフォルダを取得します。
		/// </summary>
		/// <returns>プログラムのあるフォルダ</returns>
		public string WorkingDirectory { get; private set; }

		/// <summary>
		/// ウィンドウと通知領域に表示する小さいアイコンを取得します。
		/// </summary>
		/// <returns>小さいアイコン</returns>
		public Icon SmallIcon { get; private set; }

		#region コンストラクタ

		/// <summary>
		/// ユーザーのアプリケーション データ フォルダにある設定ファイルを読み込んで、
		/// Torrevan.App の新しいインスタンスを初期化します。
		/// </summary>
		public App()
			: this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Torrevan", "Settings.dat"))
		{
		}

		/// <summary>
		/// 指定した設定ファイルがあれば読み込んで、Torrevan.App の新しいインスタンスを初期化します。
		/// 起動回数を 1 増やします。
		/// </summary>
		/// <param name="settingsPath">設定ファイルのパス</param>
		public App(string settingsPath)
		{
			this.settingsPath = settingsPath;

			WorkingDirectory = Path.GetDirectoryName(typeof(App).Assembly.Location);
			SmallIcon = SystemIcons.Application;
			Settings = new Settings();

			if (File.Exists(settingsPath))
			{
				using (FileStream source = File.OpenRead(settingsPath))
				{
					Settings.Load(source);
				}

				HasSettings = true;
			}

			// Runs whether or not a file was read, so a first run is counted too.
			Settings.StartupCount++;
		}

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// フォームにアイコンを設定します。
		/// </summary>
		/// <param name="form">アイコンを設定するフォーム</param>
		public void InstallWindowIcon(Form form)
		{
			form.Icon = SmallIcon;
		}

		/// <summary>
		/// 今回の実行時間をアップタイムに加えて、設定ファイルを保存します。
		/// </summary>
		public void SaveSettings()
		{
			// The stopwatch is never reset, so each call adds the full time since construction,
			// not the time since the last save.
			Settings.TotalUptime += uptime.Elapsed;

			// Creates the settings folder on the first save. The settings are written to a
			// temporary file, whose name FileUtil derives from the settings path, before
			// FileUtil.Save is given both paths.
			Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
			string temp = FileUtil.GetTempFileName(settingsPath);

			using (FileStream output = new FileStream(temp, FileMode.Create, FileAccess.Write))
			{
				Settings.Save(output);
			}

			FileUtil.Save(settingsPath, temp);
		}

		#endregion
	}
}
