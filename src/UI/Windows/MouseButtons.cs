using System;

namespace PeltaRia.UI.Windows {
    /// <summary>
    /// マウスボタンの組み合わせを表現します。
    /// </summary>
    [Flags]
    public enum MouseButtons {
        /// <summary>
        /// なし。
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// 第1ボタン。
        /// </summary>
        Primary = 0x0001,
        /// <summary>
        /// 第2ボタン。
        /// </summary>
        Secondary = 0x0002,
        /// <summary>
        /// 第3ボタン。
        /// </summary>
        Tertiary = 0x0004,
        /// <summary>
        /// 拡張ボタン1。
        /// </summary>
        X1 = 0x0008,
        /// <summary>
        /// 拡張ボタン2。
        /// </summary>
        X2 = 0x0010,
    }
}
