/*
 * Fixed English strings shown in the user interface.
 */
namespace PeltaRia.Games.Torrevan.UI
{
    /// <summary>
    /// 画面に表示する文字列です。
    /// </summary>
    internal static class UIText
    {
        public const string About = "About";
        public const string Close = "Close";
    }
}
