/*
 * Pairs a window handle with the managed thread that created the context, so that code touching
 * the window can check it runs on that thread. The constructor captures the current thread's ID,
 * and AssertNotCrossThreadOperation compares the caller's ID with it, throwing
 * InvalidOperationException on a mismatch.
 */
using System;
using System.Threading;

namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// ウィンドウハンドルと、そのウィンドウを所有するスレッドを表現します。
    /// </summary>
    public class WindowContext {
        /// <summary>
        /// ウィンドウを所有するスレッドの識別子。
        /// </summary>
        private readonly int threadId;

        /// <summary>
        /// ウィンドウハンドルを取得します。
        /// </summary>
        public IntPtr WindowHandle {
            get;
            private set;
        }

        /// <summary>
        /// ウィンドウハンドルを指定して、現在のスレッドが所有するコンテキストを初期化します。
        /// </summary>
        /// <param name="windowHandle">ウィンドウハンドル。</param>
        public WindowContext(IntPtr windowHandle) {
            this.WindowHandle = windowHandle;
            // The owner thread is fixed here, so the context must be created on the thread that
            // owns the window, or every later check fails on that thread.
            this.threadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// ウィンドウを所有するスレッド以外から呼ばれた場合に例外を送出します。
        /// </summary>
        /// <exception cref="InvalidOperationException">別のスレッドから呼ばれた場合。</exception>
        public void AssertNotCrossThreadOperation() {
            if (Thread.CurrentThread.ManagedThreadId != this.threadId) {
                throw new InvalidOperationException("Cross-thread operation.");
            }
        }
    }
}
