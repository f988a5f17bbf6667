using PeltaRia.Geometry;

namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// StackLayout の、各ウィジェットのサイズ調整スタイルを表現します。
    /// </summary>
    public enum StackLayoutWidgetStyle {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// サイズ固定。
        /// </summary>
        SizeFixed,
        /// <summary>
        /// 基準サイズに対する比率でサイズ指定。
        /// </summary>
        Flexible,
        /// <summary>
        /// 全てのプールを消費したのちのサイズ確定ウィジェットサイズ。
        /// </summary>
        Float,
    }
}
