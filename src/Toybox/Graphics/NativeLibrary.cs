using System;
using System.Runtime.InteropServices;
using System.Security;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Loads a native library with LoadLibrary and frees it with FreeLibrary.
  /// </summary>
  internal class NativeLibrary : IDisposable {
    /// <summary>
    /// Gets the module handle of the library.
    /// </summary>
    public IntPtr ModuleHandle {
      get;
      private set;
    }

    /// <summary>
    /// Loads the specified library.
    /// </summary>
    /// <param name="fileName">The file name of the library.</param>
    /// <exception cref="ArgumentException">The library cannot be loaded.</exception>
    public NativeLibrary(string fileName) {
      this.ModuleHandle = NativeMethods.LoadLibrary(fileName);
      if (this.ModuleHandle == IntPtr.Zero) {
        throw new ArgumentException("Cannot load the library.", "fileName");
      }
    }

    /// <summary>
    /// Frees the library.
    /// </summary>
    public void Dispose() {
      if (this.ModuleHandle != IntPtr.Zero) {
        NativeMethods.FreeLibrary(this.ModuleHandle);
        this.ModuleHandle = IntPtr.Zero;
      }
    }

    [SuppressUnmanagedCodeSecurity]
    private static class NativeMethods {
      [DllImport(Win32Dll.Kernel, CharSet = CharSet.Unicode)]
      public static extern IntPtr LoadLibrary(string fileName);

      [DllImport(Win32Dll.Kernel)]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool FreeLibrary(IntPtr module);
    }
  }
}
