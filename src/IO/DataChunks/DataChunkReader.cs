/*
 * Decodes chunks from a stream, one per Read call. Each chunk is a one-byte name length, that many
 * ASCII name bytes, a four-byte big-endian data length and then the data bytes. ReadNextChunk
 * reads these parts in that order, each through ReadBuffer into one shared, growing buffer. The
 * result is stored in a single DataChunk that is reused for every chunk, and CurrentChunk exposes
 * it only while the last Read succeeded.
 */
using System;
using System.IO;

namespace PeltaRia.IO.DataChunks
{
    /// <summary>
    /// 二次元ゲームの制作のためのデータ ドキュメントのストリームから読み込むクラスです。
    /// </summary>
    /// <seealso cref="DataChunkWriter"/>
    public class DataChunkReader
    {
        /// <summary>
        /// Scratch space shared by all reads. It is replaced only when a longer read is needed, so
        /// its size is that of the largest part read so far.
        /// </summary>
        private byte[] buffer;
        private bool currentChunkIsValid;
        /// <summary>
        /// The same instance is overwritten by every successful read. Callers that keep a chunk
        /// across Read calls must copy it, for example with CreateCopy.
        /// </summary>
        private DataChunk currentChunk;

        /// <summary>
        /// 現在の <see cref="DataChunkReader"/> から読み込む元であるストリームを取得します。
        /// </summary>
        /// <value>現在の <see cref="DataChunkReader"/> から読み込む元であるストリーム。</value>
        public Stream SourceStream
        {
            get;
            private set;
        }

        /// <summary>
        /// 最新の読み込み操作で読み込んだ <see cref="DataChunk"/> を取得します。
        /// </summary>
        /// <value>最新の読み込み操作で読み込んだ <see cref="DataChunk"/>。</value>
        public DataChunk CurrentChunk
        {
            get
            {
                // After a failed Read this returns null, even though the previous chunk's values
                // are still stored.
                if (this.currentChunkIsValid)
                {
                    return this.currentChunk;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 指定した <see cref="Stream"/> オブジェクトを使用して、
        /// <see cref="DataChunkReader"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="sourceStream">
        /// 現在の <see cref="DataChunkReader"/> から読み込む元であるストリーム。
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="sourceStream"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        public DataChunkReader(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException("sourceStream");
            }

            this.SourceStream = sourceStream;
            this.currentChunk = new DataChunk();
        }

        /// <summary>
        /// 現在のドキュメントから次の <see cref="DataChunk"/> を読み込みます。
        /// </summary>
        /// <returns>次の <see cref="DataChunk"/> が読み込まれた場合は <c>true</c> 。それ以外の場合は <c>false</c> 。</returns>
        public bool Read()
        {
            this.currentChunkIsValid = this.ReadNextChunk();

            return this.currentChunkIsValid;
        }

        private bool ReadNextChunk()
        {
            // A single byte gives 0 to 255, so a negative value can only be the -1 that signals a
            // failed read.
            int nameLength = this.ReadChunkNameLength();
            if (nameLength < 0)
            {
                return false;
            }

            string name = this.ReadChunkName(nameLength);

            int dataLength = this.ReadChunkDataLength();
            if (dataLength < 0)
            {
                return false;
            }

            byte[] data = this.ReadChunkData(dataLength);
            if (data == null)
            {
                return false;
            }

            // Name and Data are assigned only after every part was read, so a partial chunk never
            // replaces the previous values.
            this.currentChunk.Name = name;
            this.currentChunk.Data = data;

            return true;
        }

        private int ReadChunkNameLength()
        {
            if (this.ReadBuffer(1))
            {
                // The byte is taken as unsigned, so a stored 200 gives a length of 200.
                return this.buffer[0];
            }
            else
            {
                return -1;
            }
        }

        private string ReadChunkName(int length)
        {
            if (this.ReadBuffer(length))
            {
                char[] chars = DataChunk.NameEncoding.GetChars(this.buffer, 0, length);

                for (int i = 0; i < chars.Length; i++)
                {
                    // Characters for which Text.Ascii.IsAscii is false become underscores, so the
                    // name keeps its length.
                    if (!Text.Ascii.IsAscii(chars[i]))
                    {
                        chars[i] = '_';
                    }
                }

                return new string(chars);
            }

            return string.Empty;
        }

        private int ReadChunkDataLength()
        {
            if (this.ReadBuffer(4))
            {
                // The ByteOrder argument reads the most significant byte first, so the bytes 00 00
                // 01 00 give 256. A value with the top bit set comes out negative and ends the
                // read.
                return BitConverter.ReadInt32(this.buffer, 0, ByteOrder.BigEndian);
            }
            else
            {
                return -1;
            }
        }

        private byte[] ReadChunkData(int length)
        {
            // A zero length returns a fresh empty array without touching the stream; footer chunks
            // come back this way.
            if (length == 0)
            {
                return new byte[0];
            }
            else if (this.ReadBuffer(length))
            {
                var result = new byte[length];
                // The copy is needed because the next read overwrites the shared buffer.
                Buffer.BlockCopy(this.buffer, 0, result, 0, result.Length);

                return result;
            }
            else
            {
                return null;
            }
        }

        private bool ReadBuffer(int length)
        {
            if (!this.SourceStream.CanRead)
            {
                return false;
            }

            // On a seekable stream, a part that would run past the end is refused before reading.
            // The position is moved to the end so that later reads fail as well.
            if (this.SourceStream.CanSeek)
            {
                long remaining = this.SourceStream.Length - this.SourceStream.Position;
                if (remaining < length)
                {
                    this.SourceStream.Position = this.SourceStream.Length;
                    return false;
                }
            }

            if (
                this.buffer == null
                ||
                this.buffer.Length < length)
            {
                this.buffer = new byte[length];
            }

            // Success requires exactly the requested count from a single Read call; fewer bytes
            // are treated as the end of data.
            return this.SourceStream.Read(this.buffer, 0, length) == length;
        }
    }
}
