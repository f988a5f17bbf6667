namespace PeltaRia {
    /// <summary>
    /// バイトオーダーを表現します。
    /// </summary>
    public enum ByteOrder {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,

        /// <summary>
        /// ビッグエンディアン。
        /// </summary>
        BigEndian,

        /// <summary>
        /// リトルエンディアン。
        /// </summary>
        LittleEndian
    }
}
