using System;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Windows {
    //--------------------------------------------------
    // ウィンドウデバイスインターフェイス
    //--------------------------------------------------
    /// <summary>
    /// ウィンドウを表現するインターフェイスです。
    /// </summary>
    public interface IWindow : IDisposable {
        /// <summary>
        /// ウィンドウがオープンされた直後に送られるイベント。
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// ウィンドウがクローズする直前に送られるイベント。
        /// </summary>
        event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// ウィンドウがクローズされた直後に送られるイベント。
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// ウィンドウのアイドルイベント。
        /// </summary>
        event EventHandler Idle;

        /// <summary>
        /// ウィンドウの再描画イベント。
        /// </summary>
        event EventHandler<PaintEventArgs> Paint;

        /// <summary>
        /// ウィンドウの所属するコンテキストを取得します。
        /// </summary>
        WindowContext Context { get; }
        /// <summary>
        /// ウィンドウハンドルを取得します。
        /// </summary>
        IntPtr Handle { get; }
        /// <summary>
        /// ウィンドウが生成済みの場合 true を返します。
        /// </summary>
        bool IsCreated { get; }
        /// <summary>
        /// ウィンドウが生存中の場合 true を返します。
        /// </summary>
        bool IsAlive { get; }
        /// <summary>
        /// ウィンドウがオープンされている場合 true を返します。
        /// </summary>
        bool IsOpened { get; }
        /// <summary>
        /// ウィンドウがアクティブである場合 true を返します。
        /// </summary>
        bool IsActive { get; }
        /// <summary>
        /// ウィンドウのキャプションを取得または設定します。
        /// </summary>
        string Caption { get; set; }
        /// <summary>
        /// ウィンドウの表示位置を取得または設定します。
        /// </summary>
        Vector2I Location { get; set; }
        /// <summary>
        /// ウィンドウのクライアント領域サイズを取得または設定します。
        /// <para>この値が負、零となるサイズを設定しようとすると <see cref="ArgumentOutOfRangeException"/> が発生します。</para>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">クライアント領域サイズが負、零以下を指定した場合。</exception>
        Vector2I ClientSize { get; set; }
        /// <summary>
        /// ウィンドウの占有サイズを取得します。
        /// </summary>
        Vector2I Size { get; }
        /// <summary>
        /// ウィンドウが最前面表示するか否かを取得または設定します。
        /// </summary>
        bool Topmost { get; set; }

        /// <summary>
        /// ウィンドウデバイスを生成します。
        /// </summary>
        void Create();
        /// <summary>
        /// ウィンドウデバイスを破棄します。
        /// </summary>
        void Close();
        /// <summary>
        /// ウィンドウを表示します。
        /// </summary>
        void Show();
        /// <summary>
        /// ウィンドウがアクティブではない場合、ウィンドウ作成スレッドでアイドルイベントを実行します。
        /// </summary>
        void PerformIdle();
        /// <summary>
        /// デリゲートを作成されたウィンドウ上のスレッドで実行します。
        /// </summary>
        /// <param name="method">UI スレッドで動かすメソッド。</param>
        void Invoke(MethodInvoker method);
    }
}
