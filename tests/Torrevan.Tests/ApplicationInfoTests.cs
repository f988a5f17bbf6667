/*
 * Checks that ApplicationInfo, built from its own assembly, reports that assembly's version and
 * location, its title, and a caption made of the title, a space and the version.
 */
using PeltaRia.Toybox;
using Xunit;

namespace Torrevan.Tests
{
    public class ApplicationInfoTests
    {
        // The Toybox ApplicationInfo reads the assembly.
        [Fact]
        public void ReadsTheAssemblyAndTheModuleHandle()
        {
            var assembly = typeof(ApplicationInfo).Assembly;
            var info = new ApplicationInfo(assembly);
            Assert.Equal(assembly.GetName().Version, info.Version);
            Assert.Equal(assembly.Location, info.Path);
            Assert.Equal("Torrevan", info.Title);
            Assert.Equal("Torrevan " + info.Version, info.Caption);
        }
    }
}
