/*
 * Tests the Archive format round trip and its error rules. Save builds an archive from entries and
 * writes it; the tests then reopen the bytes with FromStream and read entries back with LoadEntry.
 * Other tests overwrite single bytes at known header offsets and expect ArchiveException. The last
 * test checks name rules, duplicate names and use after Dispose.
 */
using System;
using System.IO;
using System.Text;
using PeltaRia.Toybox.IO;
using Xunit;

namespace Torrevan.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// A short ASCII CSV text used as entry data, both stored and deflated.
        /// </summary>
        static readonly byte[] Csv = Encoding.ASCII.GetBytes("key,x,y\njelly1,0,0\njelly1,16,0\n");

        static MemoryStream Save(params ArchiveEntry[] entries)
        {
            var archive = new Archive();
            foreach (var entry in entries) archive.Entries.Add(entry);
            var output = new MemoryStream();
            archive.Save(output);
            // Copying the bytes into a new stream gives the reader a stream positioned at zero,
            // while the written stream ends at its last byte.
            return new MemoryStream(output.ToArray());
        }

        // Save, then FromStream and LoadEntry, with a stored and a deflated entry.
        [Fact]
        public void SaveThenFromStreamLoadsEveryEntry()
        {
            var stream = Save(
                new ArchiveEntry { Name = "Unit.csv", Data = Csv, CompressionMethod = ArchiveCompressionMethod.Deflate },
                new ArchiveEntry { Name = "Unit.argb", Data = new byte[] { 1, 2, 3 } },
                new ArchiveEntry { Name = "empty" });
            // The first four bytes hold the ASCII signature PACK.
            Assert.Equal("PACK", Encoding.ASCII.GetString(stream.ToArray(), 0, 4));

            using (var archive = Archive.FromStream(stream))
            {
                Assert.Equal(Csv, ((MemoryStream)archive.LoadEntry("Unit.csv")).ToArray());
                Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)archive.LoadEntry("Unit.argb")).ToArray());
                // An entry without data and a name that is not in the archive both come back as
                // the shared Stream.Null instance rather than as an exception.
                Assert.Same(Stream.Null, archive.LoadEntry("empty"));
                Assert.Same(Stream.Null, archive.LoadEntry("missing"));
            }
        }

        // Saving an archive read from a stream keeps the entries that were never loaded.
        [Fact]
        public void SaveKeepsTheEntriesThatWereNotLoaded()
        {
            var output = new MemoryStream();
            using (var archive = Archive.FromStream(Save(
                new ArchiveEntry { Name = "Unit.csv", Data = Csv, CompressionMethod = ArchiveCompressionMethod.Deflate },
                new ArchiveEntry { Name = "Unit.argb", Data = new byte[] { 1, 2, 3 } })))
            {
                // Save runs inside the using block, while the archive read from the stream is
                // still undisposed, and no entry has been loaded beforehand.
                archive.Save(output);
            }
            using (var archive = Archive.FromStream(new MemoryStream(output.ToArray())))
            {
                Assert.Equal(Csv, ((MemoryStream)archive.LoadEntry("Unit.csv")).ToArray());
                Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)archive.LoadEntry("Unit.argb")).ToArray());
            }
        }

        // Offsets in a one-entry archive named "a": 4 signature, 2 count, 1 name length, 1 name, 4 data length, 1 method.
        [Theory]
        [InlineData(0, (byte)'K')]   // signature
        [InlineData(12, (byte)7)]    // compression method
        [InlineData(10, (byte)0x7F)] // data length past the end of the stream
        public void DamagedHeaderThrowsArchiveException(int offset, byte value)
        {
            // For the name "a" with one data byte the header lies at 0..3 signature, 4..5 count, 6
            // name length, 7 name, 8..11 data length, 12 method. Lengths are big-endian, so 0x7F
            // at offset 10 makes the data length at least 0x7F00, which is 32512 bytes and far
            // past the stream's end.
            var bytes = Save(new ArchiveEntry { Name = "a", Data = new byte[] { 9 } }).ToArray();
            bytes[offset] = value;
            Assert.Throws<ArchiveException>(() => Archive.FromStream(new MemoryStream(bytes)));
        }

        [Fact]
        public void DuplicateNameInStreamThrowsArchiveException()
        {
            var bytes = Save(new ArchiveEntry { Name = "a" }, new ArchiveEntry { Name = "b" }).ToArray();
            // With two empty entries, entry "a" covers 6 length, 7 name and 8..11 data length.
            // Entry "b" then starts at 12 with its length, so offset 13 is its name, and writing
            // 'a' there makes the names collide.
            bytes[13] = (byte)'a'; // second name (the first entry has no data, so no method byte)
            Assert.Throws<ArchiveException>(() => Archive.FromStream(new MemoryStream(bytes)));
        }

        [Fact]
        public void InflatingPastTheStoredOriginalLengthThrows()
        {
            var bytes = Save(new ArchiveEntry { Name = "a", Data = Csv, CompressionMethod = ArchiveCompressionMethod.Deflate }).ToArray();
            // Big-endian, these four bytes read as 1, while the deflated data expands to the whole
            // CSV text, which is longer than one byte.
            bytes[13] = bytes[14] = bytes[15] = 0; // original length (offset 13..16) becomes 1
            bytes[16] = 1;
            // FromStream accepts the changed length; the mismatch only shows when LoadEntry
            // inflates the data.
            var archive = Archive.FromStream(new MemoryStream(bytes));
            Assert.Throws<ArchiveException>(() => archive.LoadEntry("a"));
        }

        [Fact]
        public void EntryNameRulesAndDisposal()
        {
            Assert.Throws<ArgumentException>(() => new ArchiveEntry { Name = "a/b" });
            Assert.Throws<ArgumentException>(() => new ArchiveEntry { Name = new string('a', 257) });
            var archive = new Archive();
            archive.Entries.Add(new ArchiveEntry { Name = "a" });
            // Duplicate names are refused when added to Entries, not only when read from a stream.
            Assert.Throws<InvalidOperationException>(() => archive.Entries.Add(new ArchiveEntry { Name = "a" }));
            // An archive created with new has no source stream, so LoadEntry throws even for an
            // entry it holds.
            Assert.Throws<InvalidOperationException>(() => archive.LoadEntry("a")); // no source stream

            archive = Archive.FromStream(Save(new ArchiveEntry { Name = "a", Data = Csv }));
            archive.Dispose();
            // After Dispose, LoadEntry throws ObjectDisposedException instead of reading the
            // entry.
            Assert.Throws<ObjectDisposedException>(() => archive.LoadEntry("a"));
        }
    }
}
