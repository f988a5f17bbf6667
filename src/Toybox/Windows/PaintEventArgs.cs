using System;

namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// ウィンドウの再描画イベントのデータです。
    /// </summary>
    public class PaintEventArgs : EventArgs {
    }
}
