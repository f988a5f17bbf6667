using System.Linq;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Text;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Graphics.Text;
using Xunit;

namespace Torrevan.Tests
{
    public class TextCanvasTests
    {
        // A GlyphImage built from a Font holds exactly the glyphs of its ranges; a TextCanvas measures its
        // lines and draws each glyph from its atlas slot at the pen position, then the batch reaches the device.
        [Fact]
        public unsafe void CanvasDrawsTheGlyphsOfTheAtlas()
        {
            using (var d = new TestDevice())
            using (var font = new Font("DejaVu Sans", 11))
            using (var image = new GlyphImage { Font = font })
            using (var sprites = new SpriteBuffer { Device = d.Device })
            {
                image.Update(d.Device, new[] { new CharacterRange('A', 'C'), new CharacterRange(' ') });
                var glyphs = "ABC".Select(image.GetGlyph).ToArray();

                var data = image.Texture.Lock();
                try
                {
                    Assert.Equal(Argb32Color.White.Argb, Pixel(data, new Vector2I(0, 0)));
                    foreach (var glyph in glyphs)
                    {
                        // White, with the glyph's coverage as alpha, in a slot of the glyph's size.
                        var slot = image.GetGlyphBounds(glyph);
                        Assert.Equal(glyph.BlackBox.Size, slot.Size);
                        Assert.Contains(glyph.Bitmap, c => c == 255);
                        slot.Scan(p => Assert.Equal(
                            Argb32Color.FromArgb(glyph.Bitmap[(p.Y - slot.Y1) * slot.SizeX + p.X - slot.X1], Argb32Color.White).Argb,
                            Pixel(data, p)));
                    }
                }
                finally
                {
                    image.Texture.Unlock();
                }
                // 'D', just past the range 'A'..'C', got no slot: it falls back to the white texel.
                Assert.Equal(new Rectangle2I(1, 1), image.GetGlyphBounds(image.GetGlyph('D')));

                var canvas = new TextCanvas
                {
                    Image = image,
                    Position = new Vector2I(5, 7),
                    ForegroundColor = Argb32Color.Red,
                    BackgroundColor = Argb32Color.Gray,
                };
                canvas.Append("A B");
                canvas.AppendLine();
                canvas.Append('C');
                var space = image.GetGlyph(' ').CellWidth;
                var size = new Vector2I(glyphs[0].CellWidth + space + glyphs[1].CellWidth, 2 * font.Height);
                Assert.Equal(size, canvas.MeasureSize());
                canvas.AppendLine(); // the game ends every line so; the trailing empty line is not measured
                Assert.Equal(size, canvas.MeasureSize());

                d.Device.Clear(Argb32Color.Black);
                canvas.Render(sprites);
                Assert.Equal(4, sprites.Count);
                Assert.Equal(new Rectangle2I(canvas.Position, size), TestDevice.Target(sprites, 0));
                var pens = new[] { new Vector2I(5, 7), new Vector2I(5 + glyphs[0].CellWidth + space, 7), new Vector2I(5, 7 + font.Height) };
                for (var i = 0; i < 3; i++)
                {
                    var target = glyphs[i].BlackBox;
                    target.Location += pens[i];
                    Assert.Equal(target, TestDevice.Target(sprites, i + 1));
                    Assert.Equal(image.GetGlyphBounds(glyphs[i]), TestDevice.Source(sprites, i + 1, image.Texture));
                    Assert.Equal(Argb32Color.Red.Argb, ((SpriteVertex*)sprites.VertexBufferPointer)[(i + 1) * 4].Color);
                }
                sprites.Render();
                Assert.Equal(4, d.Device.DebugInformation.SpriteCount);
                d.Device.Present();
            }
        }

        // Glyph.Render writes at texture coordinates into a locked sub-rectangle, clips to it, and writes the
        // colour with alpha = coverage x colour alpha; a source rectangle picks part of the glyph.
        [Fact]
        public unsafe void GlyphRenderClipsToTheLockedBoundsAndScalesAlpha()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(8, 8)))
            {
                var glyph = new Glyph { BlackBox = new Rectangle2I(1, 1, 3, 2), Bitmap = new byte[] { 255, 128, 0, 64, 255, 255 } };
                var color = Argb32Color.FromArgb(128, 255, 0, 0);
                texture.Clear(Argb32Color.Transparent);

                var data = texture.Lock(new Rectangle2I(2, 2, 4, 4));
                try
                {
                    glyph.Render(data, new Vector2I(4, 1), color);                            // only row 1, columns 0..1 are inside
                    glyph.Render(data, new Vector2I(2, 5), new Rectangle2I(1, 0, 5, 5), color); // columns 1..2 of row 0
                }
                finally
                {
                    texture.Unlock();
                }

                var expected = new int[8, 8];
                expected[4, 2] = 64 * 128 / 255;
                expected[5, 2] = 128;
                expected[2, 5] = 128 * 128 / 255;
                data = texture.Lock();
                try
                {
                    new Rectangle2I(8, 8).Scan(p => Assert.Equal(
                        expected[p.X, p.Y] == 0 ? 0 : Argb32Color.FromArgb((byte)expected[p.X, p.Y], color).Argb,
                        Pixel(data, p)));
                }
                finally
                {
                    texture.Unlock();
                }
            }
        }

        private static unsafe int Pixel(TextureBlockData data, Vector2I p)
        {
            return ((int*)data.Bits)[p.Y * data.Stride / 4 + p.X];
        }
    }
}
