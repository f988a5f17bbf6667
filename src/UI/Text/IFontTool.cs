using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Text {
    /// <summary>
    /// 文字レイアウトオブジェクトが実装すべきインターフェイスです。
    /// </summary>
    public interface IFontTool {
        /// <summary>
        /// 行の高さを取得します。
        /// </summary>
        int LineHeight { get; }

        /// <summary>
        /// フォントまたはスタイルに変更があった場合に送られます。
        /// </summary>
        event EventHandler FontChanged;

        /// <summary>
        /// 1文字の描画横幅を計算します。
        /// </summary>
        /// <param name="code">文字。</param>
        /// <returns>描画の横幅。</returns>
        int MeasureWidth(char code);
    }
}
