namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// StackLayout の整列方向を表現します。
    /// </summary>
    public enum StackLayoutOrientation {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknwon,
        /// <summary>
        /// 横並び、横スクロール。
        /// </summary>
        Horizontal,
        /// <summary>
        /// 縦並び、縦スクロール。
        /// </summary>
        Vertical,
    }
}
