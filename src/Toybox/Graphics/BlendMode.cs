namespace PeltaRia.Toybox.Graphics {
    //--------------------------------------------------
    // ブレンドモードを表現します。
    //--------------------------------------------------
    /// <summary>
    /// ブレンドモード種別を表現します。
    /// </summary>
    public enum BlendMode {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,

        /// <summary>
        /// 通常。
        /// 結果色 = 送り色 * α＋背景 * (1-α)。
        /// </summary>
        Normal,

        /// <summary>
        /// コピー。
        /// 結果色 = 送り色。
        /// </summary>
        Copy,

        /// <summary>
        /// 不使用。
        /// 結果色 = 背景。
        /// </summary>
        Never,

        /// <summary>
        /// 加算。
        /// 結果色 = 送り色 * α＋背景。
        /// </summary>
        Add,

        /// <summary>
        /// ネガポジ反転。
        /// 結果色 = 最大輝度値 - 背景。
        /// </summary>
        Invert,
    }
}
