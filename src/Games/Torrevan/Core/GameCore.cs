using System;
using PeltaRia.Geometry;
using PeltaRia.MersenneTwister;
using PeltaRia.Win32;

namespace PeltaRia.Games.Torrevan.Core
{
	/// <summary>
	/// ゲームの中核機能を扱います。
	/// </summary>
	internal sealed class GameCore
	{
		/// <summary>
		/// ゲーム画面のサイズを取得します。
		/// </summary>
		/// <returns>ゲーム画面のサイズ</returns>
		public Vector2I ScreenSize { get; private set; }
		/// <summary>
		/// 内部に使用する乱数生成機能を取得します。
		/// </summary>
		public MT19937 Random { get; private set; }

		static readonly GameCore instance = new GameCore();
		/// <summary>
		/// GameCore クラスの唯一のインスタンスを取得します。
		/// </summary>
		/// <returns>GameCore クラスの唯一のインスタンス</returns>
		public static GameCore Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Torrevan.Core.GameCore の新しいインスタンスを初期化します。
		/// </summary>
		GameCore()
		{
			ScreenSize = new Vector2I(160, 120);
			Random = new MT19937((int)TimeCounter.Instance.TickCount);
		}
	}
}
