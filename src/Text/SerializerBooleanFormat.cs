namespace PeltaRia.Text {
    /// <summary>
    /// Serializer での bool シリアライズ方式を表現します。
    /// </summary>
    public enum SerializerBooleanFormat {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// True および False。
        /// </summary>
        Normal,
        /// <summary>
        /// true および false。
        /// </summary>
        Xml,
    }
}
