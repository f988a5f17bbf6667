/*
 * Pixels written into a Texture by Clear, SetData and FromBitmap are checked by reading them back
 * through Lock. Misuse is checked by the exception each case raises: a second Lock, a Clear while
 * locked, data of the wrong length, a zero or too large side, a dynamic texture in the managed
 * pool, and a Lock on a device-pool texture. ReadBack locks the whole texture, copies it row by
 * row into a flat int array and unlocks in finally, so the texture is left unlocked even if the
 * copy throws.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using Xunit;

namespace Torrevan.Tests
{
    public class TextureTests
    {
        // Clear, SetData and FromBitmap write pixels that Lock reads back.
        [Fact]
        public void ClearSetDataAndFromBitmapReadBackThroughLock()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(3, 2)))
            {
                texture.Clear(Argb32Color.Red);
                // Two pixels at (1, 1) and (2, 1), each an ARGB int in little-endian order.
                texture.SetData(new byte[] { 0x44, 0x33, 0x22, 0x11, 0x88, 0x77, 0x66, 0x55 }, new Rectangle2I(1, 1, 2, 1));
                // Row-major order for the 3 by 2 texture: the first row and (0, 1) keep the clear
                // colour, and bytes 44 33 22 11 read as an int give 0x11223344.
                Assert.Equal(new[] { Argb32Color.Red.Argb, Argb32Color.Red.Argb, Argb32Color.Red.Argb, Argb32Color.Red.Argb, 0x11223344, 0x55667788 }, ReadBack(texture));

                var bitmap = new Argb32Bitmap(new Vector2I(2, 2));
                bitmap.SetPixel(new Vector2I(1, 0), Argb32Color.Lime);
                bitmap.SetPixel(new Vector2I(0, 1), Argb32Color.FromArgb(0x80, 1, 2, 3));
                using (var fromBitmap = Texture.FromBitmap(d.Device, bitmap))
                {
                    Assert.Equal(bitmap.Pixels, ReadBack(fromBitmap));
                }
            }
        }

        [Fact]
        public void LockingTwiceAndBadSizesPoolsOrDataAreRejected()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(4, 4)))
            {
                Assert.NotNull(texture.Lock());
                Assert.Throws<InvalidOperationException>(() => texture.Lock());
                Assert.Throws<InvalidOperationException>(() => texture.Clear(Argb32Color.White));
                texture.Unlock();
                Assert.Null(texture.Lock(new Rectangle2I(4, 0, 2, 2)));   // outside the texture

                // Fifteen bytes is not a whole number of 4-byte pixels, let alone the 64 bytes of
                // a 4 by 4 texture.
                Assert.Throws<ArgumentException>(() => texture.SetData(new byte[15]));
                Assert.Throws<ArgumentOutOfRangeException>(() => new Texture(d.Device, new Vector2I(0, 4)));
                Assert.Throws<ArgumentOutOfRangeException>(() => new Texture(d.Device, new Vector2I(4097, 4)));
                Assert.Throws<ArgumentException>(() => new Texture(d.Device, new Vector2I(4, 4), TextureUsage.Dynamic, TexturePool.Managed));
                using (var deviceTexture = new Texture(d.Device, new Vector2I(4, 4), TextureUsage.None, TexturePool.Device))
                {
                    Assert.Throws<InvalidOperationException>(() => deviceTexture.Lock());
                }
            }
        }

        private static unsafe int[] ReadBack(Texture texture)
        {
            var data = texture.Lock();
            try
            {
                var size = texture.ImageSize;
                var pixels = new int[size.X * size.Y];
                for (var i = 0; i < pixels.Length; i++)
                {
                    // Row i / width starts Stride bytes after the previous row, so the byte
                    // pointer steps by Stride and the int pointer steps by column; with width 3, i
                    // = 4 reads row 1, column 1.
                    pixels[i] = ((int*)((byte*)data.Bits + i / size.X * data.Stride))[i % size.X];
                }
                return pixels;
            }
            finally
            {
                texture.Unlock();
            }
        }
    }
}
