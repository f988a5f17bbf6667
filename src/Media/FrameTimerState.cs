namespace PeltaRia.Media {
    /// <summary>
    /// フレームタイマの状態を表現します。
    /// </summary>
    public enum FrameTimerState {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,

        /// <summary>
        /// 停止中。
        /// </summary>
        Idle,

        /// <summary>
        /// 動作中。
        /// </summary>
        Running,

        /// <summary>
        /// 次フレーム待機中。
        /// </summary>
        Waiting,
    }
}
