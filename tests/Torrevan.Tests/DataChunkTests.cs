/*
 * Tests DataChunkDocument, a tree of object headers and fields, through Save and Load, together
 * with the chunk rules underneath. Write uses DataChunkWriter directly to lay out named chunks
 * with one data byte each. Through it the tests build malformed streams, where a name starting
 * with '>' opens an object and one starting with '<' closes it. Load reads the bytes into a new
 * document.
 */
using System;
using System.IO;
using System.Linq;
using PeltaRia.IO.DataChunks;
using Xunit;

namespace Torrevan.Tests
{
    public class DataChunkTests
    {
        static DataChunkNode Node(DataChunkNodeType type, string name, params byte[] data)
        {
            return new DataChunkNode { NodeType = type, Name = name, Data = data };
        }

        static DataChunkDocument Load(byte[] bytes)
        {
            var document = new DataChunkDocument();
            document.Load(new MemoryStream(bytes));
            return document;
        }

        // A nested document goes through Save and Load (DataChunkWriter and DataChunkReader underneath).
        [Fact]
        public void SaveThenLoadKeepsTheTree()
        {
            var settings = Node(DataChunkNodeType.ObjectHeader, "Settings");
            settings.Nodes.Add(Node(DataChunkNodeType.ObjectField, "StartupCount", 0, 0, 0, 7));
            var window = Node(DataChunkNodeType.ObjectHeader, "MainWindow");
            window.Nodes.Add(Node(DataChunkNodeType.ObjectField, "Topmost", 1));
            settings.Nodes.Add(window);
            var document = new DataChunkDocument();
            document.Nodes.Add(settings);
            var output = new MemoryStream();
            document.Save(output);

            // Select matches child object headers by name, and Single asserts that exactly one
            // matches.
            var loaded = Load(output.ToArray()).Select("Settings").Single();
            Assert.Equal(new byte[] { 0, 0, 0, 7 }, loaded.GetFieldData("StartupCount"));
            Assert.Equal(new byte[] { 1 }, loaded.Select("MainWindow").Single().GetFieldData("Topmost"));
            // GetFieldData returns an empty array, not null, for an absent field.
            Assert.Empty(loaded.GetFieldData("Missing"));
            Assert.Empty(loaded.Select("StartupCount")); // fields are not objects
        }

        static byte[] Write(params string[] names)
        {
            var output = new MemoryStream();
            var writer = new DataChunkWriter(output);
            foreach (var name in names) writer.Write(name, new byte[] { 5 });
            return output.ToArray();
        }

        [Fact]
        public void FooterMustCloseItsHeader()
        {
            // A footer that names a different object and a footer with no open header are both
            // rejected.
            Assert.Throws<DataChunkDocumentException>(() => Load(Write(">A", "<B")));
            Assert.Throws<DataChunkDocumentException>(() => Load(Write("<A")));
            // The first chunk has an empty name. Load drops it and keeps only A.
            Assert.Equal("A", Load(Write("", "A")).Nodes.Single().Name); // a nameless chunk is skipped
        }

        // A damaged (cut) file ends the document quietly; the cut field reads as empty.
        [Fact]
        public void TruncatedStreamEndsTheDocument()
        {
            var bytes = Write(">S", "X", "<S");
            // With its data byte and the footer gone, X is cut off inside its chunk and S is never
            // closed, yet Load still returns S and X reads as empty.
            var cut = bytes.Take(bytes.Length - 8 - 1).ToArray(); // drop "<S" (1+2+4+1 bytes) and X's data byte
            var settings = Load(cut).Select("S").Single();
            Assert.Empty(settings.GetFieldData("X"));
        }

        // DataChunk names hold at most 255 ASCII bytes; a node keeps one for its '>' or '<' prefix.
        [Fact]
        public void NameLengthLimits()
        {
            new DataChunkNode { Name = new string('n', 254) };
            // 255 characters plus the one-byte prefix would need 256 bytes, one more than a chunk
            // name can hold.
            Assert.Throws<ArgumentException>(() => new DataChunkNode { Name = new string('n', 255) });
            // The writer itself takes names of up to 255 characters, and it takes a null data
            // array.
            new DataChunkWriter(new MemoryStream()).Write(new string('n', 255), null);
            Assert.Throws<ArgumentException>(() => new DataChunkWriter(new MemoryStream()).Write(new string('n', 256), null));
        }
    }
}
