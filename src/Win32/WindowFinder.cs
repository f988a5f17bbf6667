/*
 * Collects the top-level windows owned by one process. EnumWindows walks every top-level window,
 * and a managed callback asks GetWindowThreadProcessId for each window's owning process. Handles
 * whose owner matches the requested ID go into a list, which is returned after the enumeration
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using PeltaRia.Toybox;

namespace PeltaRia.Win32 {
    /// <summary>
    /// トップレベル ウィンドウを検索します。
    /// </summary>
    public class WindowFinder {
        /// <summary>
        /// 指定したプロセスが所有するトップレベル ウィンドウのハンドルを検索します。
        /// </summary>
        /// <param name="processId">プロセス ID。</param>
        /// <returns>見つかったウィンドウ ハンドル。</returns>
        public IEnumerable<IntPtr> FindProcessWindowHandles(int processId) {
            var windowHandles = new List<IntPtr>();
            NativeMethods.EnumWindows((windowHandle, lParam) => {
                int windowProcessId;
                NativeMethods.GetWindowThreadProcessId(windowHandle, out windowProcessId);
                if (windowProcessId == processId) {
                    windowHandles.Add(windowHandle);
                }
                // Returning true keeps the enumeration going, so every top-level window is checked
                // rather than stopping at the first match.
                return true;
            }, IntPtr.Zero);
            // EnumWindows calls the callback synchronously, so the list is complete here; it is
            // empty when no top-level window belongs to the process.
            return windowHandles;
        }

        private delegate bool EnumWindowsProc(IntPtr windowHandle, IntPtr lParam);

        [SuppressUnmanagedCodeSecurity]
        private static class NativeMethods {
            [DllImport(Win32Dll.User)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

            [DllImport(Win32Dll.User)]
            public static extern int GetWindowThreadProcessId(IntPtr windowHandle, out int processId);
        }
    }
}
