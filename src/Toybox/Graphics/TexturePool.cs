namespace PeltaRia.Toybox.Graphics {
    /// <summary>
    /// テクスチャのプール種別を表現します。
    /// </summary>
    public enum TexturePool {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// デバイス依存。
        /// </summary>
        Device,
        /// <summary>
        /// マネージド。
        /// </summary>
        Managed,
        /// <summary>
        /// システムメモリー。
        /// </summary>
        SystemMemory,
    }
}
