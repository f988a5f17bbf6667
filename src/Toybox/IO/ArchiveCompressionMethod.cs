namespace PeltaRia.Toybox.IO {
    /// <summary>
    /// アーカイブの圧縮方式を表現します。
    /// </summary>
    public enum ArchiveCompressionMethod {
        /// <summary>
        /// 無圧縮。
        /// </summary>
        None,
        /// <summary>
        /// Deflate 圧縮。
        /// </summary>
        Deflate,
    }
}
