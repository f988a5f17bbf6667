/*
 * Saves game settings to a stream and reads them back through a DataChunkDocument. Save builds a
 * "Settings" header node with one field node per property and a nested "MainWindow" header. Load
 * selects every "Settings" node and copies its fields back. Integers, whole seconds and point
 * coordinates are stored big-endian, and booleans as one byte. The private Read helpers turn null
 * or too-short data into 0, false, zero time or Point.Empty instead of throwing, and the frame
 * rate is held to 30–60 on read.
 */
using System;
using System.IO;
using PeltaRia.IO.DataChunks;
using System.Drawing;

namespace PeltaRia.Games.Torrevan
{
	/// <summary>
	/// ゲームの設定データを扱います。
	/// </summary>
	internal sealed class Settings
	{
		/// <summary>
		/// 起動回数を取得または設定します。
		/// </summary>
		/// <returns>起動回数</returns>
		public int StartupCount { get; set; }

		/// <summary>
		/// アップタイムを取得または設定します。
		/// </summary>
		/// <returns>アップタイム</returns>
		public TimeSpan TotalUptime { get; set; }

		/// <summary>
		/// フレームレートを取得または設定します。
		/// </summary>
		/// <returns>フレームレート</returns>
		public int FramesPerSecond { get; set; }

		/// <summary>
		/// 常に通知領域にアイコンを表示するかどうかを取得または設定します。
		/// </summary>
		/// <returns>アイコンを常に通知領域に表示するかどうか</returns>
		public bool AlwaysShowNotifyIcon { get; set; }

		/// <summary>
		/// メインウィンドウにかんする設定データを取得します。
		/// </summary>
		/// <returns>メインウィンドウの設定データ</returns>
		public MainWindowSettings MainWindow { get; private set; }

		#region コンストラクタ

		/// <summary>
		/// Torrevan.Settings の新しいインスタンスを初期化します。
		/// </summary>
		public Settings()
		{
			// These defaults stand until Load finds a Settings node, and ReadSettings falls back
			// to 30 again for an out-of-range frame rate.
			FramesPerSecond = 30;
			AlwaysShowNotifyIcon = true;

			// MainWindow has only a private setter, so ReadMainWindow writes into this one
			// instance rather than replacing it.
			MainWindow = new MainWindowSettings();
		}

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// 設定データを読み込みます。
		/// </summary>
		/// <param name="source">設定データのストリーム</param>
		/// <exception cref="System.ArgumentNullException">source は null 参照です。</exception>
		public void Load(Stream source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			DataChunkDocument document = new DataChunkDocument();

			// A DataChunkDocumentException is swallowed, so that failure never reaches the caller;
			// if no Settings node is then selected, every property keeps its current value.
			try
			{
				document.Load(source);
			}
			catch (DataChunkDocumentException)
			{
			}

			// Each Settings node found is read in turn, so if there are duplicates the last one's
			// values win.
			foreach (DataChunkNode node in document.Select("Settings"))
			{
				ReadSettings(node);
			}
		}

		/// <summary>
		/// 設定データを保存します。
		/// </summary>
		/// <param name="output">設定データのストリーム</param>
		/// <exception cref="System.ArgumentNullException">output は null 参照です。</exception>
		public void Save(Stream output)
		{
			if (output == null)
			{
				throw new ArgumentNullException("output");
			}

			DataChunkDocument document = new DataChunkDocument();
			DataChunkNode settingsNode = new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectHeader,
				Name = "Settings",
			};

			// Settings にかんするフィールド

			settingsNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "StartupCount",
				Data = GetBytes(StartupCount),
			});

			settingsNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "TotalUptime",
				Data = GetBytes(TotalUptime),
			});

			settingsNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "FramesPerSecond",
				Data = GetBytes(FramesPerSecond),
			});

			settingsNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "AlwaysShowNotifyIcon",
				Data = GetBytes(AlwaysShowNotifyIcon),
			});

			// MainWindow にかんするフィールド

			DataChunkNode mainWindowNode = new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectHeader,
				Name = "MainWindow",
			};

			mainWindowNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "Location",
				Data = GetBytes(MainWindow.Location),
			});

			mainWindowNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "StayOnTop",
				Data = GetBytes(MainWindow.StayOnTop),
			});

			mainWindowNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "HideOnMouseOver",
				Data = GetBytes(MainWindow.HideOnMouseOver),
			});

			mainWindowNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "SnapToScreenEdges",
				Data = GetBytes(MainWindow.SnapToScreenEdges),
			});

			mainWindowNode.Nodes.Add(new DataChunkNode
			{
				NodeType = DataChunkNodeType.ObjectField,
				Name = "LockPosition",
				Data = GetBytes(MainWindow.LockPosition),
			});

			settingsNode.Nodes.Add(mainWindowNode);

			// Save
			document.Nodes.Add(settingsNode);
			// The written stream holds one Settings header with MainWindow nested inside it, the
			// shape that Load and ReadSettings select by name.
			document.Save(output);
		}
		#endregion

		#region プライベート メソッド

		private void ReadSettings(DataChunkNode node)
		{
			// Field data that is null or shorter than 4 bytes gives 0 here rather than keeping the
			// previous value.
			StartupCount = ReadInt32(node.GetFieldData("StartupCount"));
			TotalUptime = ReadTimeSpan(node.GetFieldData("TotalUptime"));

			int frameRate = ReadInt32(node.GetFieldData("FramesPerSecond"));

			// A stored 45 is kept, while 0 (for example from absent data) or 120 becomes 30.
			FramesPerSecond = 30 <= frameRate && frameRate <= 60 ? frameRate : 30;
			// Null or empty data gives false here, not the constructor's default of true.
			AlwaysShowNotifyIcon = ReadBoolean(node.GetFieldData("AlwaysShowNotifyIcon"));

			foreach (DataChunkNode child in node.Select("MainWindow"))
			{
				ReadMainWindow(child);
			}
		}

		private void ReadMainWindow(DataChunkNode node)
		{
			// Location needs 8 bytes; shorter data resets the position to Point.Empty.
			MainWindow.Location = ReadPoint(node.GetFieldData("Location"));
			MainWindow.StayOnTop = ReadBoolean(node.GetFieldData("StayOnTop"));
			MainWindow.HideOnMouseOver = ReadBoolean(node.GetFieldData("HideOnMouseOver"));
			MainWindow.SnapToScreenEdges = ReadBoolean(node.GetFieldData("SnapToScreenEdges"));
			MainWindow.LockPosition = ReadBoolean(node.GetFieldData("LockPosition"));
		}
		#region フォーマット変換

		private static byte EncodeBoolean(bool value)
		{
			// True is written as 255, but DecodeBoolean treats any nonzero byte as true, so a
			// stored 1 also reads back as true.
			return (byte)(value ? 255 : 0);
		}

		private static bool DecodeBoolean(byte source)
		{
			return source != 0;
		}

		private static bool ReadBoolean(byte[] source)
		{
			return source != null && source.Length >= 1 ? DecodeBoolean(source[0]) : false;
		}

		private static int ReadInt32(byte[] source)
		{
			if (source == null || source.Length < 4)
			{
				return 0;
			}

			// Only the first 4 bytes are read, most significant first, and any extra bytes are
			// ignored.
			return BitConverter.ReadInt32(source, 0, ByteOrder.BigEndian);
		}

		private static TimeSpan ReadTimeSpan(byte[] source)
		{
			int seconds = ReadInt32(source);
			// Only whole seconds are kept: 3725 becomes 1 hour, 2 minutes, 5 seconds.
			return new TimeSpan(0, 0, seconds);
		}

		private static Point ReadPoint(byte[] source)
		{
			if (source == null || source.Length < 8)
			{
				return Point.Empty;
			}

			// X is read from bytes 0–3 and Y from bytes 4–7, the same layout GetBytes(Point)
			// writes.
			int x = BitConverter.ReadInt32(source, 0, ByteOrder.BigEndian);
			int y = BitConverter.ReadInt32(source, 4, ByteOrder.BigEndian);

			return new Point(x, y);
		}
		#endregion

		#region データ変換

		/// <summary>
		/// ブール値の値をバイナリ値に変換します。
		/// </summary>
		/// <param name="value">変換するブール値</param>
		/// <returns>変換したバイナリ値</returns>
		private static byte[] GetBytes(bool value)
		{
			return new byte[] { EncodeBoolean(value) };
		}

		/// <summary>
		/// 32 ビット符号付き整数の値をバイナリ値に変換します。
		/// </summary>
		/// <param name="value">変換する 32 ビット符号付き整数</param>
		/// <returns>変換したバイナリ値</returns>
		private static byte[] GetBytes(int value)
		{
			// Produces 4 bytes, most significant first, as ReadInt32 expects; for example, 30
			// becomes 00 00 00 1E.
			return BitConverter.GetBytes(value, ByteOrder.BigEndian);
		}

		/// <summary>
		/// 実行時間の値をバイナリ値に変換します。
		/// </summary>
		/// <param name="value">変換する実行時間</param>
		/// <returns>変換したバイナリ値</returns>
		private static byte[] GetBytes(TimeSpan value)
		{
			// Rounds to whole seconds, so 90.6 seconds is stored as 91 and fractions are lost
			// across a save and load; the uptime must fit in an int, about 68 years of seconds.
			return BitConverter.GetBytes((int)Math.Round(value.TotalSeconds), ByteOrder.BigEndian);
		}

		/// <summary>
		/// 座標の値をバイナリ値に変換します。
		/// </summary>
		/// <param name="value">変換する座標</param>
		/// <returns>変換したバイナリ値</returns>
		private static byte[] GetBytes(Point value)
		{
			byte[] buffer = new byte[8];

			// (10, -3) is written as 00 00 00 0A FF FF FF FD.
			BitConverter.Write(buffer, 0, value.X, ByteOrder.BigEndian);
			BitConverter.Write(buffer, 4, value.Y, ByteOrder.BigEndian);

			return buffer;
		}
		#endregion

		#endregion
	}
}
