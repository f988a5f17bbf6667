/*
 * Reads and writes a big-endian archive of named entries, each stored raw or Deflate-compressed.
 * FromStream checks the signature and reads only the directory, recording each entry's offset and
 * skipping its data. LoadEntry later reads one entry on demand and caches it in Data. Save writes
 * all entries back in the same layout, loading any not yet read. ArchiveEntryCollection keys
 * entries by name and rejects empty or duplicate names. The archive closes SourceStream on
 * Dispose.
 */
using System;
using System.IO;
using System.IO.Compression;
using PeltaRia.Text;

namespace PeltaRia.Toybox.IO
{
///<summary>The exception that is thrown when an archive read error has occurred.</summary>
[Serializable]
public class ArchiveException : Exception
{
    public ArchiveException()
        : base() {}
    public ArchiveException(string message)
        : base(message) {}
    public ArchiveException(string message, Exception inner)
        : base(message, inner) {}
    protected ArchiveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context) {}
}

///<summary>サポートは十分とはいえません．バグが潜んでいる可能性があります．</summary>
public class Archive : IDisposable
{

private static readonly int typeSignature = Ascii.MakeFourCC("PACK"); // 'P','A','C','K'

bool disposed;

public Stream SourceStream
{
    get;
    private set;
}

public ArchiveEntryCollection Entries
{
    get;
    private set;
}

public Archive()
{
    this.Entries = new ArchiveEntryCollection();
}

public void Dispose()
{
    this.Dispose(true);
}

public Stream LoadEntry(string name)
{
    this.AssertNotDisposed();
	if (this.SourceStream == null) throw new InvalidOperationException("SourceStream property must be a non-null object.");
    if (name == null) throw new ArgumentNullException("name");

    // An unknown name yields Stream.Null rather than an exception.
    var entry = this.Entries.Contains(name) ? this.Entries[name] : null;

    if (entry != null) {
        // Data is read only once. An empty entry is never read and returns Stream.Null, as does
        // one with an unknown compression method.
        if (entry.Data == null && entry.Length > 0) {
            this.SourceStream.Position = entry.Offset;
            // Stream.Read may return fewer bytes than asked, so the loop reads until the buffer is
            // full or the stream ends; a short stream leaves the tail zeroed.
            byte[] data = new byte[entry.Length];
            int read = 0, count;
            while (read < data.Length && (count = this.SourceStream.Read(data, read, data.Length - read)) > 0) read += count;

            switch (entry.CompressionMethod) {
			case ArchiveCompressionMethod.None:
                entry.Data = data;
				break;

			case ArchiveCompressionMethod.Deflate:
                // OriginalLength caps the decompressed size.
                entry.Data = Archive.Decompress(data, entry.OriginalLength);
				break;

            default: // 解凍できない
                break;
            }
        }

        if (entry.Data != null) {
            return new MemoryStream(entry.Data);
        }
    }

    return Stream.Null;
}

public void Save(Stream output)
{
    if (output == null) throw new ArgumentNullException("output");

    var buf = new byte[ArchiveEntry.MaxNameLength];
    var encoding = System.Text.Encoding.ASCII;

    BitConverter.Write(buf, 0, Archive.typeSignature, ByteOrder.BigEndian);
    output.Write(buf, 0, 4);

    // The count is written as 16 bits and read back unsigned, so up to 65535 entries round-trip.
    BitConverter.Write(buf, 0, (short) this.Entries.Count, ByteOrder.BigEndian);
    output.Write(buf, 0, 2);

    foreach (var entry in this.Entries) {
        if (entry.Data == null && this.SourceStream != null) this.LoadEntry(entry.Name); // 未読込のエントリを読み込む
        var nameBuffer = encoding.GetBytes(entry.Name);
        // The name length is stored minus one, so names of 1 to 256 characters fit in a byte,
        // matching MaxNameLength.
        output.WriteByte((byte) (nameBuffer.Length - 1));
        output.Write(nameBuffer, 0, nameBuffer.Length);

        // Deflate圧縮を試みる
        byte[] outputData = (entry.CompressionMethod == ArchiveCompressionMethod.Deflate) ? Archive.Compress(entry.Data) : entry.Data;

        if (outputData == null) outputData = new byte[0];

        BitConverter.Write(buf, 0, outputData.Length, ByteOrder.BigEndian);
        output.Write(buf, 0, 4); // データ長

        // The method byte and data follow only a nonzero length, which is exactly when ReadEntries
        // expects them.
        if (outputData.Length > 0) {
            // 圧縮方式
            output.WriteByte((byte) entry.CompressionMethod);
            if (entry.CompressionMethod == ArchiveCompressionMethod.Deflate) {
                // 元データの長さ
                BitConverter.Write(buf, 0, entry.Data.Length, ByteOrder.BigEndian);
                output.Write(buf, 0, 4);
            }

            // データ
            output.Write(outputData, 0, outputData.Length);
        }
    }
}

protected virtual void Dispose(bool disposing)
{
	if (disposing && this.SourceStream != null) this.SourceStream.Close();
	this.disposed = true;
}

protected void AssertNotDisposed()
{
    if (this.disposed) throw new ObjectDisposedException(null);
}

/// <summary>
/// Each field is read with a single Read call into a buffer of MaxNameLength bytes. A short read
/// leaves the field's default, so a missing signature or name is rejected, while a missing count or
/// length reads as zero.
/// </summary>
void ReadEntries(Stream source)
{
    var buf = new byte[ArchiveEntry.MaxNameLength];
    var read = 0;
    var encoding = System.Text.Encoding.ASCII;

    int signature = 0;
    read = 4;
    if (source.Read(buf, 0, read) == read) {
        signature = BitConverter.ReadInt32(buf, 0, ByteOrder.BigEndian);
    }
    if (signature != Archive.typeSignature) throw new ArchiveException("Signature is not found.");

    ushort count = 0;
    read = 2;
    if (source.Read(buf, 0, read) == read) {
        count = (ushort) BitConverter.ReadInt16(buf, 0, ByteOrder.BigEndian);
    }

    for (int i = 0; i < count; i++) {
        int nameLength = -1;
        read = 1;
        if (source.Read(buf, 0, read) == read) {
            // A stored byte of 0 to 255 gives a name of 1 to 256 bytes, which fits in buf.
            nameLength = buf[0] + 1;
        }
        if (nameLength <= 0) throw new ArchiveException("Unknown name length.");

        string name = string.Empty;
        read = nameLength;
        if (source.Read(buf, 0, read) == read) {
            name = encoding.GetString(buf, 0, read);
        }
        if (string.IsNullOrEmpty(name)) throw new ArchiveException("Invalid name.");
        // Duplicate names are rejected here; bad characters are rejected later by the Name setter,
        // with ArgumentException.
        if (this.Entries.Contains(name)) throw new ArchiveException(string.Format("Name '{0}' is already exists.", name));

        int length = 0;
        read = 4;
        if (source.Read(buf, 0, read) == read) {
            length = BitConverter.ReadInt32(buf, 0, ByteOrder.BigEndian);
        }

        ArchiveCompressionMethod compressionMethod = ArchiveCompressionMethod.None;
        if (length > 0) {
            int method = -1;
            // 圧縮方式
            read = 1;
            if (source.Read(buf, 0, read) == read) {
                method = buf[0];
            }

            switch (method) {
			case 0:
				compressionMethod = ArchiveCompressionMethod.None;
				break;

			case 1:
				compressionMethod = ArchiveCompressionMethod.Deflate;
				break;

			default:
				throw new ArchiveException(string.Format("'{0}': Unknown compression mode. ({1})", name, method));
            }
        }

        // For uncompressed entries the original length equals the stored length.
        var originalLength = length;
        if (compressionMethod == ArchiveCompressionMethod.Deflate) {
            read = 4;
            if (source.Read(buf, 0, read) == read) {
                originalLength = BitConverter.ReadInt32(buf, 0, ByteOrder.BigEndian);
            }
        }


        int offset = (int) source.Position; // データの開始位置

        // The stored length must fit in the bytes left in the stream, so a truncated archive is
        // rejected before any data is read.
        if (length < 0 || length > source.Length - source.Position) {
            throw new ArchiveException(string.Format("'{0}': Invalid data length. ({1})", name, length));
        }
        if (originalLength < 0) {
            throw new ArchiveException(string.Format("'{0}': Invalid original length. ({1})", name, originalLength));
        }

        this.Entries.Add(new ArchiveEntry {
            Name = name,
            Offset = offset,
            Length = length,
            CompressionMethod = compressionMethod,
            OriginalLength = originalLength
        });

        // Seeking past the data puts the next entry's header next; Position, Length and Seek need
        // a seekable source.
        source.Seek(length, SeekOrigin.Current); // データの長さの分だけシーク（読まない）
    }
}

public static Archive FromStream(Stream source)
{
    if (source == null) throw new ArgumentNullException("source");

    // SourceStream is set before ReadEntries so LoadEntry can later seek back into it; if
    // ReadEntries throws, the stream is left open for the caller.
    var archive = new Archive { SourceStream = source };
    archive.ReadEntries(source);
    return archive;
}

static byte[] Compress(byte[] source)
{
    // Null or empty input yields null, not an empty compressed stream.
    if (source != null && source.Length > 0) {
        using (var output = new MemoryStream()) {
            using (var input = new MemoryStream(source)) {
                using (var deflateStream = new DeflateStream(output, CompressionMode.Compress)) {
                    byte[] buf = new byte[1024];
                    int read = 0;
                    while ((read = input.Read(buf, 0, buf.Length)) > 0) {
                        deflateStream.Write(buf, 0, read);
                    }
					// Closing the DeflateStream writes its final block into output, and
					// MemoryStream.ToArray still works after Close.
					deflateStream.Close();
					output.Close(); // ToArray()の前にストリームを閉じておかないと正しくない
                    return output.ToArray();
                }
            }
        }
    } else {
        return null;
    }
}

static byte[] Decompress(byte[] source, int maxLength)
{
    using (var output = new MemoryStream()) {
        using (var input = new MemoryStream(source)) {
            using (var deflateStream = new DeflateStream(input, CompressionMode.Decompress)) {
                byte[] buf = new byte[1024];
                int read = 0;
                while ((read = deflateStream.Read(buf, 0, buf.Length)) > 0) {
                    // Throws ArchiveException once output would exceed maxLength, which bounds
                    // memory for a corrupt entry.
                    if (output.Length + read > maxLength) {
                        throw new ArchiveException("Decompressed data exceeds the original length.");
                    }
                    output.Write(buf, 0, read);
                }
                output.Close();
                return output.ToArray();
            }
        }
    }
}


}

///<summary>サポートは十分とはいえません．バグが潜んでいる可能性があります．</summary>
public class ArchiveEntry
{

string name;
int offset;
int length;
int originalLength;

/// <summary>
/// Setting requires a non-null value of at most 256 characters, made of letters, digits, dot,
/// underscore or hyphen. The empty string passes here, but the collection refuses it on insert.
/// </summary>
public string Name
{
    get { return this.name; }
	set {
        if (value == null) throw new ArgumentNullException("value");
        if (value.Length > ArchiveEntry.MaxNameLength) throw new ArgumentException("Value is too long.", "value");
        if (!ArchiveEntry.IsValidName(value)) throw new ArgumentException("Invalid name.", "value");

        this.name = value;
	}
}

/// <summary>
/// Offset, Length and OriginalLength all reject negative values.
/// </summary>
public int Offset
{
    get { return this.offset; }
    set {
        if (value < 0) throw new ArgumentOutOfRangeException("value");
        this.offset = value;
    }
}

public int Length
{
    get { return this.length; }
	set {
        if (value < 0) throw new ArgumentOutOfRangeException("value");
        this.length = value;
	}
}

public ArchiveCompressionMethod CompressionMethod
{
    get;
    set;
}

public int OriginalLength
{
    get { return this.originalLength; }
	set {
        if (value < 0) throw new ArgumentOutOfRangeException("value");
        this.originalLength = value;
	}
}

// オンメモリでの配置
public byte[] Data
{
    // Null until LoadEntry fills it or a caller assigns it; Save compresses and measures from it.
    get;
    set;
}

public static int MaxNameLength
{
    get { return 256; }
}

/// <summary>
/// Anchored pattern: one or more ASCII letters, digits, dots, underscores or hyphens.
/// </summary>
static readonly System.Text.RegularExpressions.Regex nameRegex = new System.Text.RegularExpressions.Regex(
    @"^[\.0-9A-Za-z_-]+$",
    System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant
);

public ArchiveEntry()
{
    this.name = string.Empty;
}

static bool IsValidName(string value)
{
    if (value == null) return false;
    return value.Length == 0 || ArchiveEntry.nameRegex.IsMatch(value);
}


}

///<summary>サポートは十分とはいえません．バグが潜んでいる可能性があります．</summary>
public class ArchiveEntryCollection : System.Collections.ObjectModel.KeyedCollection<string, ArchiveEntry>
{

/// <summary>
/// Keys entries by Name.
/// </summary>
protected override string GetKeyForItem(ArchiveEntry item)
{
    return item.Name;
}

protected override void InsertItem(int index, ArchiveEntry item)
{
    this.AssertValidEntryName(item.Name);
    base.InsertItem(index, item);
}

protected override void SetItem(int index, ArchiveEntry item)
{
    // The name is checked only when it differs, so an item can be replaced by one with the same
    // name.
    if (this[index].Name != item.Name) this.AssertValidEntryName(item.Name);
    base.SetItem(index, item);
}

protected void AssertValidEntryName(string value)
{
    if (string.IsNullOrEmpty(value)) throw new InvalidOperationException("Entry name must be a non-empty string.");
    if (this.Contains(value)) throw new InvalidOperationException("Entry name is already exists.");
}

}

} // namespace PeltaRia.Toybox.IO
