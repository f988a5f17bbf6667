namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// スクロールの方向を表現します。
    /// </summary>
    public enum ScrollOrientation {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// 横。
        /// </summary>
        Horizontal,
        /// <summary>
        /// 縦。
        /// </summary>
        Vertical,
    }
}
