using System.ComponentModel;

namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// ウィンドウがクローズする直前のイベントデータです。Cancel を true にするとクローズを取り消します。
    /// </summary>
    public class ClosingEventArgs : CancelEventArgs {
    }
}
