using System;

namespace PeltaRia.Toybox.Windows {
    //--------------------------------------------------
    // Toybox メッセージを処理をするデリゲート
    //--------------------------------------------------
    /// <summary>
    /// Toybox のメッセージ処理を行うデリゲートです。
    /// </summary>
    /// <param name="windowHandle">ウィンドウハンドル。</param>
    /// <param name="messageId">メッセージの種別。</param>
    /// <param name="wParam">WPARAMの値。</param>
    /// <param name="lParam">LPARAMの値。</param>
    /// <param name="result">メッセージの結果を返す変数。</param>
    /// <returns>現在のメッセージを処理した場合は true。</returns>
    public delegate bool MessageHandler(IntPtr windowHandle, int messageId, IntPtr wParam, IntPtr lParam, ref IntPtr result);
}
