/*
 * Wraps a few user32 window calls: reading a window's class name, and reading or replacing one of
 * its attribute values by index. It also exposes the current process ID. Each wrapper converts
 * between the IntPtr and string types callers use and the int and StringBuilder forms the native
 * signatures declare.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using PeltaRia.Toybox;

namespace PeltaRia.Win32 {
    /// <summary>
    /// ウィンドウを扱うユーティリティ クラスです。
    /// </summary>
    public static class WindowHelper {
        /// <summary>
        /// 現在のプロセスの ID を取得します。
        /// </summary>
        public static int CurrentProcessId {
            get { return Process.GetCurrentProcess().Id; }
        }

        /// <summary>
        /// ウィンドウのクラス名を取得します。
        /// </summary>
        /// <param name="windowHandle">ウィンドウ ハンドル。</param>
        /// <returns>ウィンドウのクラス名。</returns>
        public static string GetWindowClassName(IntPtr windowHandle) {
            // The builder's capacity of 256 characters is passed as the buffer size, so
            // GetClassName cuts longer class names to fit, and ToString returns only the
            // characters it wrote.
            var className = new StringBuilder(256);
            NativeMethods.GetClassName(windowHandle, className, className.Capacity);
            return className.ToString();
        }

        /// <summary>
        /// ウィンドウの属性値を取得します。
        /// </summary>
        /// <param name="windowHandle">ウィンドウ ハンドル。</param>
        /// <param name="index">属性のインデックス (GWL_STYLE など)。</param>
        /// <returns>属性値。</returns>
        public static IntPtr GetWindowLong(IntPtr windowHandle, int index) {
            // The native call returns a 32-bit int, which is widened into an IntPtr so the value
            // has the same type as the one SetWindowLong takes.
            return new IntPtr(NativeMethods.GetWindowLong(windowHandle, index));
        }

        /// <summary>
        /// ウィンドウの属性値を設定します。
        /// </summary>
        /// <param name="windowHandle">ウィンドウ ハンドル。</param>
        /// <param name="index">属性のインデックス (GWL_STYLE など)。</param>
        /// <param name="value">設定する属性値。</param>
        /// <returns>以前の属性値。</returns>
        public static IntPtr SetWindowLong(IntPtr windowHandle, int index, IntPtr value) {
            // ToInt32 narrows the value to the int the native signature takes and throws
            // OverflowException for a value outside the 32-bit range. The previous value that
            // comes back is widened into an IntPtr again.
            return new IntPtr(NativeMethods.SetWindowLong(windowHandle, index, value.ToInt32()));
        }

        [SuppressUnmanagedCodeSecurity]
        private static class NativeMethods {
            /// <summary>
            /// CharSet.Unicode binds to the wide-character entry points, so the class name arrives
            /// in the StringBuilder as UTF-16 text.
            /// </summary>
            [DllImport(Win32Dll.User, CharSet = CharSet.Unicode)]
            public static extern int GetClassName(IntPtr windowHandle, StringBuilder className, int maxCount);

            [DllImport(Win32Dll.User, CharSet = CharSet.Unicode)]
            public static extern int GetWindowLong(IntPtr windowHandle, int index);

            [DllImport(Win32Dll.User, CharSet = CharSet.Unicode)]
            public static extern int SetWindowLong(IntPtr windowHandle, int index, int newLong);
        }
    }
}
