/*
 * Collects descriptive data about an assembly: its version and file location from the assembly
 * itself, product name and title from its attributes, and a caption built from title and version.
 * One instance for the program's entry assembly is created once, when the type is first used, and
 * is shared through Entry (null when there is no entry assembly). Every string property returns
 * an empty string instead of null, and Version returns version 0.0 when none was read.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace PeltaRia.Toybox {

    /// <summary>
    /// Information about the application.
    /// </summary>
    public class ApplicationInfo {

        // 엔트리 정보
        private static readonly ApplicationInfo entry = (Assembly.GetEntryAssembly () != null) ? new ApplicationInfo (Assembly.GetEntryAssembly ()) : null;

        private Version version;
        private string path;
        private string productName;
        private string title;
        private string caption;

        /// <summary>
        /// Gets the application instance handle.
        /// </summary>
        public IntPtr InstanceHandle { get; private set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public Version Version {
            get {
                return this.version ?? new Version ();
            }
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        public string Path {
            get {
                return this.path ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName {
            get {
                return this.productName ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title {
            get {
                return this.title ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption {
            get {
                // Without a built caption, the title alone is shown.
                return this.caption ?? this.Title;
            }
        }

        /// <summary>
        /// Gets the <see cref="T:ApplicationInfo"/> of the entry assembly, or null when there is none.
        /// </summary>
        public static ApplicationInfo Entry {
            get {
                return ApplicationInfo.entry;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:ApplicationInfo"/> class with the specified assembly.
        /// </summary>
        /// <param name="assembly">An assembly to get application information.</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="assembly"/> is null.
        /// </exception>
        public ApplicationInfo(Assembly assembly) {
            if (assembly == null) {
                throw new ArgumentNullException ("assembly");
            }

            // 어셈블러리 인스턴스의 핸들을 얻습니다.
            this.InstanceHandle = NativeMethods.GetModuleHandle (null);

            // 어셈블러리 정보를 얻습니다.
            var assemblyName = assembly.GetName (copiedName: false);
            // The handle set above comes from GetModuleHandle with a null name, which Win32
            // defines as the executable file of the current process, whatever assembly was passed
            // in.
            this.version = assemblyName.Version;
            this.path = assembly.Location;

            // 어셈블리 속성을 얻습니다.
            foreach (var attribute in assembly.GetCustomAttributes (inherit: false)) {
                var value = attribute as Attribute;
                if (value != null) {
                    // Only the first non-empty product name and title are kept.
                    if (string.IsNullOrEmpty (this.productName)) {
                        var productAttribute = value as AssemblyProductAttribute;
                        if (productAttribute != null) {
                            this.productName = productAttribute.Product;
                        }
                    }
                    if (string.IsNullOrEmpty (this.title)) {
                        var titleAttribute = value as AssemblyTitleAttribute;
                        if (titleAttribute != null) {
                            this.title = titleAttribute.Title;
                        }
                    }
                }
            }

            // Caption
            // - {title}
            // - {title} {version}
            if (!string.IsNullOrEmpty (this.title) && this.version != null) {
                this.caption = this.title + " " + this.version.ToString ();
            }
        }

        // Win32 API
        [SuppressUnmanagedCodeSecurity]
        private static class NativeMethods {

            // 모듈 핸들을 얻습니다.
            [DllImport ("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Unicode)]
            public static extern IntPtr GetModuleHandle ([MarshalAs(UnmanagedType.LPWStr)] string moduleName);
        }
    }

}
