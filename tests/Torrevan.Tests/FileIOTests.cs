/*
 * Tests the save path for files. FileIOHelper.WriteText writes through a temporary file that
 * FileUtil.Save moves into place, keeping the old content as a .bak backup, and ReadText reads the
 * result back. Each test works in its own temporary directory, which Dispose removes.
 */
using System;
using System.IO;
using PeltaRia.IO;
using Xunit;

namespace Torrevan.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so the Guid in the
    /// directory name keeps tests apart.
    /// </summary>
    public class FileIOTests : IDisposable
    {
        readonly string directory = Path.Combine(Path.GetTempPath(), "Torrevan.Tests." + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(directory)) Directory.Delete(directory, true);
        }

        // WriteText goes through a temporary file that replaces the old one, which is kept as .bak.
        [Fact]
        public void WriteTextReplacesTheFileSafely()
        {
            // The sub folder does not exist yet, but the first WriteText still succeeds, so
            // writing creates missing directories.
            var path = Path.Combine(directory, "sub", "Settings.dat");
            FileIOHelper.WriteText(path, writer => writer.Write("first"));
            FileIOHelper.WriteText(path, writer => writer.Write("second 日本語"));
            string text = null;
            FileIOHelper.ReadText(path, reader => text = reader.ReadToEnd());
            Assert.Equal("second 日本語", text);
            Assert.Equal("first", File.ReadAllText(path + ".bak"));
            Assert.False(File.Exists(path + ".$$$"));
        }

        [Fact]
        public void FailedWriteLeavesTheFileAsItWas()
        {
            var path = Path.Combine(directory, "Settings.dat");
            FileIOHelper.WriteText(path, writer => writer.Write("kept"));
            // The writer fails after writing part of the text; the exception reaches the caller
            // and the saved file keeps its earlier content.
            Assert.Throws<IOException>(() => FileIOHelper.WriteText(path, writer =>
            {
                writer.Write("half");
                throw new IOException();
            }));
            Assert.Equal("kept", File.ReadAllText(path));
        }

        [Fact]
        public void FileUtilRules()
        {
            Assert.Equal("a.txt.$$$", FileUtil.GetTempFileName("a.txt"));
            Assert.Equal("a.$$$", FileUtil.GetTempFileName("a"));

            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, "a.txt");
            // Save returns false and creates nothing when the temporary file is missing.
            Assert.False(FileUtil.Save(path, path + ".$$$")); // no temporary file
            Assert.False(File.Exists(path));
            File.WriteAllText(path + ".$$$", "new");
            Assert.True(FileUtil.Save(path, path + ".$$$"));
            Assert.Equal("new", File.ReadAllText(path));
            Assert.False(File.Exists(path + ".bak")); // nothing to back up the first time
            Assert.Throws<FileNotFoundException>(() => FileIOHelper.ReadText(path + ".bak", reader => { }));
        }
    }
}
