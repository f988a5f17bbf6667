namespace PeltaRia.Toybox.Graphics {
    /// <summary>
    /// テクスチャの用途を表す定数集です。
    /// </summary>
    public enum TextureUsage {
        /// <summary>
        /// 特殊用途なし。
        /// </summary>
        None,
        /// <summary>
        /// レンダリングターゲット。
        /// </summary>
        RenderTarget,
        /// <summary>
        /// 動的。
        /// </summary>
        Dynamic = 512,
    }
}
