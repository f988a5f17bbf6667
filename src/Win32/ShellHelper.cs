using System.Diagnostics;

namespace PeltaRia.Win32 {
    /// <summary>
    /// シェルを扱うユーティリティ クラスです。
    /// </summary>
    public static class ShellHelper {
        /// <summary>
        /// ファイルをシェルで開きます。
        /// </summary>
        /// <param name="path">開くファイルのパス。</param>
        public static void Execute(string path) {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
