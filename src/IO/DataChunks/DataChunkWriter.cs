using System;
using System.IO;

namespace PeltaRia.IO.DataChunks
{
    /// <summary>
    /// 二次元ゲームの製作のためのデータ ドキュメントのストリームに書き込むクラスです。
    /// </summary>
    public class DataChunkWriter
    {
        /// <summary>
        /// 現在の <see cref="DataChunkWriter"/> から書き込む先であるストリームを取得します。
        /// </summary>
        /// <value>現在の <see cref="DataChunkWriter"/> から書き込む先であるストリーム。</value>
        public Stream OutputStream
        {
            get;
            private set;
        }

        /// <summary>
        /// 指定した <see cref="Stream"/> オブジェクトを使用して、
        /// <see cref="DataChunkWriter"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="outputStream">
        /// 現在の <see cref="DataChunkWriter"/> から書き込む先であるストリーム。
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="outputStream"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        public DataChunkWriter(Stream outputStream)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            this.OutputStream = outputStream;
        }

        /// <summary>
        /// 指定した名前およびデータを使用して、<see cref="DataChunk"/> を書き込みます。
        /// </summary>
        /// <param name="name">書き込む <see cref="DataChunk"/> の名前。</param>
        /// <param name="data">
        /// 書き込むデータ。
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> は<c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> の文字列の長さは <see cref="DataChunk.MaximumNameLength"/> を超えています。</exception>
        public void Write(string name, byte[] data)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            DataChunk.AssertValidName(name);

            this.OutputStream.WriteByte((byte)name.Length);

            var bytes = DataChunk.NameEncoding.GetBytes(name);
            this.OutputStream.Write(bytes, 0, bytes.Length);

            int dataLength = (data != null) ? data.Length : 0;
            var dataLengthBytes = BitConverter.GetBytes(dataLength, ByteOrder.BigEndian);

            this.OutputStream.Write(dataLengthBytes, 0, dataLengthBytes.Length);

            if (data != null)
            {
                this.OutputStream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// 指定した <see cref="DataChunk"/> オブジェクトを使用して、<see cref="DataChunk"/> を書き込みます。
        /// </summary>
        /// <param name="chunk">書き込む <see cref="DataChunk"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="chunk"/> は<c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        public void Write(DataChunk chunk)
        {
            if (chunk == null)
            {
                throw new ArgumentNullException("chunk");
            }

            this.Write(chunk.Name, chunk.Data);
        }
    }
}
