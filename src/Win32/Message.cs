using System.Drawing;

namespace PeltaRia.Win32 {
    /// <summary>
    /// Windows メッセージを表現するオブジェクトです。
    /// </summary>
    public struct Message {
        /// <summary>
        /// メッセージ対象のウィンドウハンドル。
        /// </summary>
        public System.IntPtr WindowHandle;
        /// <summary>
        /// メッセージ ID。
        /// </summary>
        public int MessageId;
        /// <summary>
        /// メッセージパラメータ (WPARAM)。
        /// </summary>
        public System.IntPtr WParam;
        /// <summary>
        /// メッセージパラメータ (LPARAM)。
        /// </summary>
        public System.IntPtr LParam;
        /// <summary>
        /// メッセージが発生した時刻。
        /// </summary>
        public int Time;
        /// <summary>
        /// メッセージが発生した時のカーソル位置。
        /// </summary>
        public Point Point;
    }
}
