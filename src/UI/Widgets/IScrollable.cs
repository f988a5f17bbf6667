using PeltaRia.Geometry;

namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// スクロール可能なオブジェクトが実装すべきインターフェイスです。
    /// </summary>
    public interface IScrollable {
        /// <summary>
        /// 表示中のクライアント領域左上座標を取得または設定します。
        /// </summary>
        Vector2I ScrollPosition { get; set; }
        /// <summary>
        /// クライアント領域を拡張する際の余白を取得または設定します。
        /// </summary>
        Vector2I ContentPadding { get; set; }
    }
}
