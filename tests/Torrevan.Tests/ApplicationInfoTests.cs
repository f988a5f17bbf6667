using System;
using PeltaRia.Toybox;
using Xunit;

namespace Torrevan.Tests
{
    public class ApplicationInfoTests
    {
        // L22: the Toybox ApplicationInfo reads the assembly and the process's module handle (kernel32's GetModuleHandle).
        [Fact]
        public void ReadsTheAssemblyAndTheModuleHandle()
        {
            var assembly = typeof(ApplicationInfo).Assembly;
            var info = new ApplicationInfo(assembly);
            Assert.NotEqual(IntPtr.Zero, info.InstanceHandle);
            Assert.Equal(assembly.GetName().Version, info.Version);
            Assert.Equal(assembly.Location, info.Path);
            Assert.Equal("Torrevan", info.Title);
            Assert.Equal("Torrevan " + info.Version, info.Caption);
        }

        [Fact]
        public void NullAssemblyThrows()
        {
            Assert.Throws<ArgumentNullException>(() => new ApplicationInfo(null));
        }
    }
}
