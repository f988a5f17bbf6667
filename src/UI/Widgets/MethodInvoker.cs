namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// 引数と戻り値を持たないメソッドを表すデリゲートです。
    /// </summary>
    public delegate void MethodInvoker();
}
