namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// UIスレッド上でアプリケーションで実行するメソッドを表すデリゲートです。
    /// </summary>
    /// <seealso cref="System.Windows.Forms.MethodInvoker"/>
    public delegate void MethodInvoker();
}
