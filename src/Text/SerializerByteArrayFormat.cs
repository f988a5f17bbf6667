namespace PeltaRia.Text {
    /// <summary>
    /// Serializer での byte[] シリアライズ方式を表現します。
    /// </summary>
    public enum SerializerByteArrayFormat {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// 16進数。
        /// </summary>
        Hexadecimal,
        /// <summary>
        /// 16進数 (間にスペースを入れる)。
        /// </summary>
        HexadecimalSpacing,
        /// <summary>
        /// 16進数 (小文字)。
        /// </summary>
        HexadecimalSmall,
        /// <summary>
        /// 16進数 (小文字、間にスペースを入れる)。
        /// </summary>
        HexadecimalSmallSpacing,
    }
}
