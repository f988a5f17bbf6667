using System;
using System.Diagnostics;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;
using PeltaRia.UI.Text;
using Debug = System.Diagnostics.Debug;

namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// ウィジェットの描画を制御します。
    /// </summary>
    public interface IWidgetRenderer {
        /// <summary>
        /// 描画を制御するウィジェットの対象型を取得します。
        /// </summary>
        Type TargetType { get; }

        /// <summary>
        /// 更新処理を行います。
        /// </summary>
        void Update();

        /// <summary>
        /// 描画を行います。
        /// </summary>
        /// <param name="target">描画対象ウィジェット。</param>
        void Draw(Widget target);
    }
}
