namespace PeltaRia.Text {
    /// <summary>
    /// 文字列を取得するインターフェイスです。
    /// </summary>
    public interface ITextSource {
        /// <summary>
        /// 次の文字を取得します。
        /// </summary>
        /// <param name="character">取得した文字を返す変数。</param>
        /// <returns>
        /// 成功すれば true。
        /// 文字列の終端に達した場合は false。
        /// </returns>
        bool ReadNext(out char character);
    }
}
