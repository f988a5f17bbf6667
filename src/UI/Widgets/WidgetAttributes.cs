using System;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using PeltaRia.UI.Text;

namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// ウィジェットの機能を表す値です。
    /// </summary>
    [Flags]
    public enum WidgetAttributes {
        /// <summary>
        /// なし。
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// クリック操作の可否を表す値。
        /// </summary>
        Clickable = 0x0001,

        /// <summary>
        /// クリック操作と同時にマウスホイール操作も可能である値。
        /// </summary>
        ClickableWithWheel = 0x0002,

        /// <summary>
        /// ドラッグ操作の可否を表す値。
        /// </summary>
        Draggable = 0x0004,

        /// <summary>
        /// 全ての属性。
        /// </summary>
        All = 0x0007,
    }
}
