/*
 * Names the line endings LF, CR and CRLF, with Unknown as default.
 */
namespace PeltaRia.Text {
    /// <summary>
    /// 改行コードの種類を表現します。
    /// </summary>
    public enum EndOfLine {
        Unknown,
        LineFeed,
        CarriageReturn,
        CarriageReturnAndLineFeed,
    }
}
