namespace PeltaRia.UI.Windows {
    /// <summary>
    /// キーコードを表現します。
    /// 値は System.Windows.Forms.Keys と同じ (仮想キーコードと修飾キーのビットの組み合わせ) です。
    /// </summary>
    public enum KeyCode {
        /// <summary>
        /// なし。
        /// </summary>
        None = 0x0000,
    }
}
