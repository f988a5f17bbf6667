using System.Linq;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics.Gadgets;
using Xunit;

namespace Torrevan.Tests
{
    public class TextureBufferTests
    {
        // The allocator's rules: images are packed in rows of one shared texture, a row whose images are all
        // disposed is reused, a full buffer drops every image and raises Cleared, and an image larger than
        // the texture gets null.
        [Fact]
        public void ImagesArePackedInRowsAndAFullBufferStartsOver()
        {
            using (var d = new TestDevice())
            {
                var buffer = new TextureBuffer(d.Device, new Vector2I(32, 24));
                var cleared = 0;
                buffer.Cleared += (sender, args) => cleared++;

                var a = buffer.AllocateImage(new Vector2I(20, 8));
                var b = buffer.AllocateImage(new Vector2I(12, 8));
                var c = buffer.AllocateImage(new Vector2I(10, 6));
                Assert.Equal(new Vector2I(0, 0), Offset(a));
                Assert.Equal(new Vector2I(20, 0), Offset(b));
                Assert.Equal(new Vector2I(0, 8), Offset(c));
                Assert.Same(a.Segments.Single().Texture, c.Segments.Single().Texture);

                Assert.Null(buffer.AllocateImage(new Vector2I(33, 1)));
                Assert.True(a.IsAlive);

                a.Dispose();
                Assert.False(a.IsAlive);
                Assert.Equal(new Vector2I(0, 14), Offset(buffer.AllocateImage(new Vector2I(4, 8)))); // a's place stays taken while b lives
                b.Dispose();
                var e = buffer.AllocateImage(new Vector2I(30, 8));
                Assert.Equal(new Vector2I(0, 0), Offset(e)); // row 0 is free again
                Assert.Equal(0, cleared);

                var f = buffer.AllocateImage(new Vector2I(30, 8));
                Assert.Equal(1, cleared);
                Assert.False(c.IsAlive);
                Assert.False(e.IsAlive);
                Assert.True(f.IsAlive);
                Assert.Equal(new Vector2I(0, 0), Offset(f));
                e.Dispose(); // a dropped image gives nothing back: f keeps its place
                Assert.Equal(new Vector2I(30, 0), Offset(buffer.AllocateImage(new Vector2I(2, 8))));
            }
        }

        private static Vector2I Offset(TextureBufferImage image)
        {
            return image.Segments.Single().Regions.Single().TextureOffset;
        }
    }
}
