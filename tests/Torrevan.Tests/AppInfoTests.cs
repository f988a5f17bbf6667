/*
 * Tests AppInfo and AppInstanceMonitor, both of which read the entry assembly, by emitting a small
 * executable whose Main calls AppInfoProbe.Run and running it in a separate AppDomain.
 * RunAsEntryAssembly gives that executable the requested assembly attributes, saves it to a fresh
 * temporary directory, executes it, and returns the string the probe left in the domain's data.
 * The probe joins the AppInfo fields and the first-instance flag with '|', so each test compares a
 * single line. A third test checks the named monitor from two threads.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using PeltaRia;
using Xunit;

namespace Torrevan.Tests
{
    // Runs inside the probe program of AppInfoTests.RunAsEntryAssembly.
    public static class AppInfoProbe
    {
        /// <summary>
        /// Runs in the child AppDomain as the body of the emitted Main, so AppInfo sees the emitted
        /// executable as the entry assembly.
        /// </summary>
        public static void Run()
        {
            var info = new AppInfo();
            bool first;
            // The monitor is disposed straight after IsFirstInstance is read, and only that flag
            // is kept.
            using (var monitor = new AppInstanceMonitor()) first = monitor.IsFirstInstance;
            // SetData stores the joined fields in the child domain, where RunAsEntryAssembly reads
            // them back with GetData after ExecuteAssembly returns. A missing ProductDate is
            // written as "none".
            AppDomain.CurrentDomain.SetData("result", string.Join("|", info.BaseName, info.Title, info.Version, info.Caption,
                info.Copyright, info.ProductDate.HasValue ? info.ProductDate.Value.ToString("yyyy-MM-dd") : "none", info.ProductUri, first));
        }
    }

    public class AppInfoTests
    {
        static CustomAttributeBuilder Attribute<T>(string text)
        {
            // GetConstructor looks up the attribute type's constructor that takes one string, and
            // the given text is bound as its argument. A type without such a constructor yields
            // null here.
            return new CustomAttributeBuilder(typeof(T).GetConstructor(new[] { typeof(string) }), new object[] { text });
        }

        // Under the test runner Assembly.GetEntryAssembly() is null, so AppInfo and AppInstanceMonitor() run in
        // a program of our own: an emitted .exe with the attributes, executed in its own AppDomain.
        static string RunAsEntryAssembly(string name, params CustomAttributeBuilder[] attributes)
        {
            // A GUID-named directory for each call keeps the emitted executables apart, and the
            // finally block deletes it.
            var directory = Path.Combine(Path.GetTempPath(), "Torrevan.Tests." + Guid.NewGuid().ToString("N"));
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(name) { Version = new Version(1, 2, 3, 4) }, AssemblyBuilderAccess.Save, directory);
            foreach (var attribute in attributes) builder.SetCustomAttribute(attribute);
            var program = builder.DefineDynamicModule(name, name + ".exe").DefineType("Program", TypeAttributes.Public);
            var main = program.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            var il = main.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(AppInfoProbe).GetMethod("Run"));
            il.Emit(OpCodes.Ret);
            program.CreateType();
            // Marks the emitted Main as the executable's entry point, which ExecuteAssembly later
            // runs.
            builder.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            // The directory handed to DefineDynamicAssembly has to exist before Save writes the
            // file into it.
            Directory.CreateDirectory(directory);
            builder.Save(name + ".exe");

            // ApplicationBase is the test output directory, so the child domain can load this test
            // assembly, whose AppInfoProbe.Run the emitted Main calls.
            var testDirectory = Path.GetDirectoryName(new Uri(typeof(AppInfoTests).Assembly.CodeBase).LocalPath);
            var domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = testDirectory });
            try
            {
                domain.ExecuteAssembly(Path.Combine(directory, name + ".exe"));
                return (string)domain.GetData("result");
            }
            finally
            {
                // Unloading comes first, so the domain no longer has the executable loaded when
                // its directory is deleted.
                AppDomain.Unload(domain);
                Directory.Delete(directory, true);
            }
        }

        // AppInfo reads the entry assembly; AppInstanceMonitor() names its mutex after it.
        [Fact]
        public void ReadsTheEntryAssembly()
        {
            Assert.Equal("ProbeApp|Torrevan|1.2.3.4|Torrevan 1.2.3.4|(c) PeltaRia|2026-12-18|https://example.org/torrevan|True",
                RunAsEntryAssembly("ProbeApp",
                    Attribute<AssemblyTitleAttribute>("Torrevan"),
                    Attribute<AssemblyCopyrightAttribute>("(c) PeltaRia"),
                    Attribute<ProductDateAttribute>("2026-12-18"),
                    Attribute<ProductUriAttribute>("https://example.org/torrevan")));
        }

        // The latest ProductDate wins and an unreadable one counts as DateTime.MinValue; a relative address
        // leaves ProductUri null; without a title the caption is empty.
        [Theory]
        [InlineData("2020-01-01", "2025-05-05", "2025-05-05")]
        [InlineData("18.12.2026", "2026-02-30", "0001-01-01")]
        public void AttributeRules(string date1, string date2, string expected)
        {
            // The name takes the first four characters of the expected value, so each data row
            // gets its own executable and monitor name.
            var name = "ProbeRules" + expected.Substring(0, 4);
            // In the first row the later date is the result. In the second row neither date can be
            // read, so both count as DateTime.MinValue, which the probe prints with year 0001.
            Assert.Equal(name + "||1.2.3.4|||" + expected + "||True",
                RunAsEntryAssembly(name,
                    Attribute<ProductDateAttribute>(date1), Attribute<ProductDateAttribute>(date2),
                    Attribute<ProductUriAttribute>("torrevan/readme")));
        }

        // A second copy, on another thread (a mutex is re-entrant for its owner thread), is not the first.
        [Fact]
        public void OnlyTheFirstMonitorOfANameIsFirst()
        {
            // A GUID-based name keeps this monitor apart from any other run or test.
            var name = "Torrevan.Tests." + Guid.NewGuid().ToString("N");
            Func<bool> otherCopy = () =>
            {
                bool result = false;
                // result is written by the worker thread and read only after Join, so the caller
                // sees the value the thread stored.
                var thread = new Thread(() => { using (var monitor = new AppInstanceMonitor(name)) result = monitor.IsFirstInstance; });
                thread.Start();
                thread.Join();
                return result;
            };
            using (var first = new AppInstanceMonitor(name))
            {
                Assert.True(first.IsFirstInstance);
                // The check runs before first is disposed, so the name is still held when the
                // other copy asks.
                Assert.False(otherCopy());
            }
        }
    }
}
