using System;
using System.Diagnostics;

namespace PeltaRia.Win32 {
    /// <summary>
    /// シェルを扱うユーティリティ クラスです。
    /// </summary>
    public static class ShellHelper {
        /// <summary>
        /// ファイルをシェルで開きます。
        /// Mono の UseShellExecute は文書を開かない (xdg-open を探しても実行しない) ため、Unix では xdg-open に渡します。
        /// </summary>
        /// <param name="path">開くファイルのパス。</param>
        public static void Execute(string path) {
            if (Environment.OSVersion.Platform == PlatformID.Unix) {
                Process.Start("xdg-open", "\"" + path + "\"");
                return;
            }
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
