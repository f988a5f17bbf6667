/*
 * Reads an image from a stream into a new Argb32Bitmap. The data is an 8-byte header of width and
 * height, then one 4-byte pixel per cell, all big-endian. ReadBytes either fills each block
 * completely or throws.
 */
using System.IO;
using PeltaRia.Geometry;

namespace PeltaRia.Media
{
    /// <summary>
    /// ストリームから <see cref="Argb32Bitmap"/> を読み込むクラスです。
    /// </summary>
    public static class Argb32Image
    {
        /// <summary>
        /// ビッグ エンディアンの 32 ビット整数で幅、高さ、続いて幅×高さ個の 0xAARRGGBB 形式のピクセルを並べたデータを読み込みます。
        /// </summary>
        /// <param name="source">読み込むストリーム。</param>
        /// <returns>読み込んだ <see cref="Argb32Bitmap"/>。</returns>
        /// <exception cref="EndOfStreamException">データの途中でストリームの末尾に達しました。</exception>
        public static Argb32Bitmap FromStream(Stream source)
        {
            var header = ReadBytes(source, 8);
            var bitmap = new Argb32Bitmap(new Vector2I(
                BitConverter.ReadInt32(header, 0, ByteOrder.BigEndian),
                BitConverter.ReadInt32(header, 4, ByteOrder.BigEndian)));

            var pixels = bitmap.Pixels;
            // The pixel count comes from the bitmap that the header sized, so width 2 and height 3
            // read 6 pixels, which is 24 bytes.
            var buffer = ReadBytes(source, pixels.Length * Argb32Color.Size);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = BitConverter.ReadInt32(buffer, i * Argb32Color.Size, ByteOrder.BigEndian);
            }

            return bitmap;
        }

        private static byte[] ReadBytes(Stream source, int count)
        {
            var buffer = new byte[count];
            for (int offset = 0; offset < count; )
            {
                // Stream.Read may return fewer bytes than asked, so the loop keeps reading until
                // the block is full. A return of zero means the stream ended early.
                int read = source.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }

            return buffer;
        }
    }
}
