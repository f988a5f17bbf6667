using System;
using System.IO;
using System.Text;

namespace PeltaRia.IO
{
    /// <summary>
    /// ファイル入出力のためのユーティリティ クラスです。
    /// </summary>
    /// <remarks>
    /// このクラスから提供されるメソッドを通して読み書きを行うと、
    /// 読み込みは <see cref="Encoding.UTF8"/> で、書き込みは <see cref="Encoding.UTF8"/> で行われます。
    /// </remarks>
    /// <threadsafety static="true" instance="false"/>
    public static class FileIOHelper
    {
        /// <summary>
        /// テキスト ファイルの読み取りのための <see cref="TextReader"/> 付き処理を実行します。
        /// </summary>
        /// <param name="path">テキスト ファイルのパス。</param>
        /// <param name="action"><see cref="TextReader"/> の読み取りのための処理。</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> は有効ではありません (<c>null</c> 参照)。<br/>-又は-<br/><paramref name="action"/> は有効ではありません (<c>null</c> 参照)。</exception>
        /// <exception cref="FileNotFoundException"><paramref name="path"/> で指定されたファイルが見つかりませんでした。</exception>
        /// <exception cref="DirectoryNotFoundException"><paramref name="path"/> が存在しないか無効です。(たとえばマップされていないドライブです。)</exception>
        /// <exception cref="IOException">ファイルを開くときに I/O 例外が発生しました。</exception>
        /// <exception cref="UnauthorizedAccessException">このオペレーティング システムはファイル アクセス ACL をサポートしていないか、このオペレーティング システムはファイル アクセス ACL をサポートしていますが、呼び出し元が要求されたアクセス許可を持っていません。- 又は -<paramref name="path"/>は F: などのサポートされていないパスの形式です (既定の URI を除く)。</exception>
        public static void ReadText(string path, Action<TextReader> action)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var streamReader = new StreamReader(fileStream, true))
            {
                action(streamReader);
            }
        }

        /// <summary>
        /// テキスト ファイルの書き込みのための <see cref="TextWriter"/> 付き処理を実行します。
        /// </summary>
        /// <param name="path">テキスト ファイルのパス。</param>
        /// <param name="action"><see cref="TextWriter"/> の書き込みのための処理。</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> は有効ではありません (<c>null</c> 参照)。<br/>-又は-<br/><paramref name="action"/> は有効ではありません (<c>null</c> 参照)。</exception>
        /// <exception cref="UnauthorizedAccessException">このオペレーティング システムはファイル アクセス ACL をサポートしていないか、このオペレーティング システムはファイル アクセス ACL をサポートしていますが、呼び出し元が要求されたアクセス許可を持っていません。- 又は -<paramref name="path"/>は F: などのサポートされていないパスの形式です (既定の URI を除く)。</exception>
        /// <exception cref="DirectoryNotFoundException">パスが存在しないか無効 (たとえばマップされていないドライブ) です。</exception>
        /// <exception cref="IOException">ファイルを開くときに I/O 例外が発生しました。</exception>
        public static void WriteText(string path, Action<TextWriter> action)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            string directoryName = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            string temp = FileUtil.GetTempFileName(path);

            using (var fileStream = new FileStream(temp, FileMode.Create, FileAccess.Write))
            using (var streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
            {
                action(streamWriter);
            }

            FileUtil.Save(path, temp);
        }
    }
}
