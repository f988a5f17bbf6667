namespace PeltaRia.Toybox.Graphics {
    /// <summary>
    /// グラフィックスデバイスの状態を表現します。
    /// </summary>
    public enum GraphicsDeviceState : int {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// 待機中。
        /// </summary>
        Idle,
        /// <summary>
        /// 描画中。
        /// </summary>
        Rendering,
        /// <summary>
        /// デバイスがロストしている。
        /// </summary>
        Lost,
        /// <summary>
        /// デバイスがロストしており、かつリセットが必要な状態。
        /// </summary>
        LostNotReset,
    }
}
