/*
 * Supports saving by rename. GetTempFileName derives a sibling temporary name by adding ".$$$"
 * after the existing extension. Save then moves the current file aside to a ".bak" name and
 * renames the temporary file into place. Callers write the new content to the temporary path first
 * and call Save afterwards.
 */
using System;
using System.IO;

namespace PeltaRia.IO
{
    /// <summary>
    /// ファイル操作のためのユーティリティ クラスです。
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public static class FileUtil
    {
        /// <summary>
        /// 一時ファイル名を生成します。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>一時ファイル名。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fileName"/> は有効ではありません (<c>null</c> 参照)。</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> は空の文字列に有効ではありません。- 又は -<paramref name="fileName"/> は空白文字だけで構成されています。</exception>
        public static string GetTempFileName(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (fileName.Length == 0)
            {
                throw new ArgumentException(
                    "Value must be a non-empty string.",
                    "fileName");
            }

            // For data.csv the result is data.csv.$$$; for a name without an extension, such as
            // data, it is data.$$$.
            return AppendExtension(fileName, ".$$$");
        }

        /// <summary>
        /// 一時ファイルを保存します。
        /// </summary>
        /// <param name="path">保存先を示すファイルのパス。</param>
        /// <param name="tempPath">一時ファイルのパス。</param>
        /// <returns>
        /// <c>true</c> の場合は一時ファイルが保存され、保存先ファイルは上書きされます。<br/>
        /// <c>false</c> の場合は一時ファイルが存在せず、操作が失敗しています。</returns>
        public static bool Save(string path, string tempPath)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (path.Length == 0)
            {
                throw new ArgumentException(
                    "Value must be a non-empty string.",
                    "path");
            }
            if (tempPath == null)
            {
                throw new ArgumentNullException("tempPath");
            }
            if (tempPath.Length == 0)
            {
                throw new ArgumentException(
                    "Value must be a non-empty string.",
                    "tempPath");
            }

            // Without a temporary file nothing is touched and false is returned.
            if (!File.Exists(tempPath))
            {
                return false;
            }

            string backupPath = AppendExtension(path, ".bak");

            // Any earlier backup is removed first because File.Move fails when its target exists;
            // data.csv thus ends up as data.csv.bak.
            if (File.Exists(path))
            {
                File.Delete(backupPath);
                File.Move(path, backupPath);
            }

            // The move happens only when nothing occupies path. After the backup step that holds
            // unless path names a directory.
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                File.Move(tempPath, path);
            }

            return true;
        }

        private static string AppendExtension(string path, string extension)
        {
            // Path.GetExtension keeps the leading dot, so ChangeExtension turns .csv into .csv.bak
            // and the old extension stays in the name.
            return Path.ChangeExtension(path, Path.GetExtension(path) + extension);
        }
    }
}
