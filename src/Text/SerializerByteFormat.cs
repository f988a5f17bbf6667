namespace PeltaRia.Text {
    /// <summary>
    /// Serializer での byte シリアライズ方式を表現します。
    /// </summary>
    public enum SerializerByteFormat {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// 通常。
        /// </summary>
        Normal,
        /// <summary>
        /// 16進数。
        /// </summary>
        Hexadecimal,
        /// <summary>
        /// 16進数 (小文字)。
        /// </summary>
        HexadecimalSmall,
    }
}
