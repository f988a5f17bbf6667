namespace PeltaRia.UI.Windows {
    /// <summary>
    /// マウスボタンの種別を表現します。
    /// </summary>
    public enum MouseButton {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// 第1ボタン。
        /// </summary>
        Primary,
        /// <summary>
        /// 第2ボタン。
        /// </summary>
        Secondary,
        /// <summary>
        /// 第3ボタン。
        /// </summary>
        Tertiary,
        /// <summary>
        /// 拡張ボタン1。
        /// </summary>
        X1,
        /// <summary>
        /// 拡張ボタン2。
        /// </summary>
        X2,
    }
}
