/*
 * Tests that SpriteBuffer turns each sprite or rectangle into four vertices, six indices and a
 * command list, that it issues texture and blend-mode commands only when they change, and that
 * Render passes the batch to the device and resets it. Further tests check that WindowDrawer clips
 * to ClipBounds before writing into the buffer. Nested using blocks create the device first and
 * dispose it last. Helpers read vertices back through the buffer's raw pointers and turn commands
 * into strings.
 */
using System;
using System.Linq;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using Xunit;

namespace Torrevan.Tests
{
    public class SpriteBufferTests
    {
        // A sprite, a rotated sprite and a rectangle become vertices, indices and commands; Render hands them to the device.
        [Fact]
        public unsafe void DrawRotatedDrawAndRectangleReachTheDevice()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(64, 32)))
            using (var sprites = new SpriteBuffer { Device = d.Device })
            {
                d.Device.Clear(Argb32Color.Black);
                // The source has the target's size. At texels (16, 8) in a 64x32 texture it maps
                // to UVs 16/64, 8/32 through 20/64, 16/32.
                var target = new Rectangle2I(10, 20, 4, 8);
                var source = new Rectangle2I(16, 8, 4, 8);
                sprites.Texture = texture;
                sprites.Draw(target, source, Argb32Color.Red);
                // The game's jellyfish heading right: -90 degrees about (12, 24) turns its top to the right.
                sprites.Draw(target, source, Argb32Color.Red, new Vector2I(2, 4), -Math.PI / 2);
                sprites.DrawRectangle(new Rectangle2I(1, 2, 3, 4), Argb32Color.Lime);

                // Count is the number of quads, not vertices: four vertices per sprite, so indices
                // 0..11.
                Assert.Equal(3, sprites.Count);
                // Screen Y is negated, so the top-left (10, 20) becomes (10, -20), and the
                // bottom-right vertex 3 is (14, -28).
                AssertVertex(sprites, 0, 10, -20, 16 / 64f, 8 / 32f, Argb32Color.Red);
                AssertVertex(sprites, 3, 14, -28, 20 / 64f, 16 / 32f, Argb32Color.Red);
                // Rotation moves positions only; the texture coordinates stay those of the
                // unrotated source.
                AssertVertex(sprites, 4, 16, -22, 16 / 64f, 8 / 32f, Argb32Color.Red);   // top-left, 4 right and 2 up of the center
                AssertVertex(sprites, 7, 8, -26, 20 / 64f, 16 / 32f, Argb32Color.Red);   // bottom-right
                // The untextured rectangle has UVs of zero and spans (1, 2) to (1+3, 2+4).
                AssertVertex(sprites, 8, 1, -2, 0, 0, Argb32Color.Lime);
                AssertVertex(sprites, 11, 4, -6, 0, 0, Argb32Color.Lime);
                // Each quad is two triangles, 0,1,2 and 2,1,3, sharing the 1-2 edge. Sprite n adds
                // 4n to each index.
                var indices = (ushort*)sprites.IndexBufferPointer;
                Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7, 8, 9, 10, 10, 9, 11 }, Enumerable.Range(0, 18).Select(i => (int)indices[i]));
                // The two sprites share texture and blend mode, so one DrawSegments covers both.
                // The rectangle switches the texture to none and starts segment 2.
                Assert.Equal(new[] { "SetTexture 64", "SetBlendMode Normal", "DrawSegments 0+2", "SetTexture none", "DrawSegments 2+1" }, Describe(sprites));

                sprites.Render();

                // The device counts all three quads, and Render then empties the buffer and its
                // commands.
                Assert.Equal(3, d.Device.DebugInformation.SpriteCount);
                Assert.Equal(0, sprites.Count);
                Assert.Empty(sprites.Commands);
                d.Device.Present();
            }
        }

        [Fact]
        public void CommandsAreIssuedOnlyWhenStateChangesAndRenderForgetsTheIssuedState()
        {
            // This buffer has no Device, so Render cannot submit anything.
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(64, 32)))
            using (var sprites = new SpriteBuffer())
            {
                var bounds = new Rectangle2I(0, 0, 2, 2);
                sprites.Texture = texture;
                sprites.Draw(bounds, bounds, Argb32Color.White);
                sprites.Draw(bounds, bounds, Argb32Color.White);
                sprites.BlendMode = BlendMode.Add;
                sprites.Draw(bounds, bounds, Argb32Color.White);
                sprites.DrawRectangle(bounds, Argb32Color.White);
                // This draw restores the texture but keeps blend mode Add, so only SetTexture is
                // issued before segment 4.
                sprites.Draw(bounds, bounds, Argb32Color.White);
                Assert.Equal(new[] {
                    "SetTexture 64", "SetBlendMode Normal", "DrawSegments 0+2",
                    "SetBlendMode Add", "DrawSegments 2+1",
                    "SetTexture none", "DrawSegments 3+1",
                    "SetTexture 64", "DrawSegments 4+1" }, Describe(sprites));

                sprites.Render(); // without a device it only starts the next batch
                sprites.Draw(bounds, bounds, Argb32Color.White);
                // After Render, both state commands are issued again, with Add as the blend mode
                // and indices starting at 0.
                Assert.Equal(new[] { "SetTexture 64", "SetBlendMode Add", "DrawSegments 0+1" }, Describe(sprites));
            }
        }

        // WindowDrawer clips what it draws to ClipBounds and moves the source along with a clipped sprite.
        [Fact]
        public void WindowDrawerClipsRectanglesAndSprites()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(64, 64)))
            using (var sprites = new SpriteBuffer { Texture = texture })
            {
                var drawer = new WindowDrawer { RenderTarget = sprites, ClipBounds = new Rectangle2I(0, 0, 20, 20) };
                // The rectangle spans x 15..25 and y -5..5, so the 20x20 clip leaves (15, 0) with
                // size 5x5.
                drawer.DrawRectangle(new Rectangle2I(15, -5, 10, 10), Argb32Color.Red);
                drawer.DrawRectangle(new Rectangle2I(30, 30, 5, 5), Argb32Color.Red);    // outside
                // A transparent rectangle adds no sprite, which is why the count is 2.
                drawer.DrawRectangle(new Rectangle2I(0, 0, 5, 5), Argb32Color.Transparent);
                // The 4x4 sprite spans x -2..2 and y 18..22. Clipping leaves (0, 18) with size
                // 2x2, and the source moves 2 texels right to (10, 8).
                drawer.DrawSprite(new Vector2I(-2, 18), new Rectangle2I(8, 8, 4, 4), Argb32Color.White);
                Assert.Equal(2, sprites.Count);
                Assert.Equal(new Rectangle2I(15, 0, 5, 5), TestDevice.Target(sprites, 0));
                Assert.Equal(new Rectangle2I(0, 18, 2, 2), TestDevice.Target(sprites, 1));
                Assert.Equal(new Rectangle2I(10, 8, 2, 2), TestDevice.Source(sprites, 1, texture));
            }
        }

        [Fact]
        public void WindowDrawerScaledSpriteCoversExactlyTheClippedBounds()
        {
            using (var d = new TestDevice())
            using (var texture = new Texture(d.Device, new Vector2I(64, 64)))
            using (var sprites = new SpriteBuffer { Texture = texture })
            {
                var drawer = new WindowDrawer { RenderTarget = sprites, ClipBounds = new Rectangle2I(0, 0, 20, 20) };
                // 4x4 texels at scale 3 from (-1, 15) cover 12x12 pixels, clipped to (0, 15)-(11, 20).
                var position = new Vector2I(-1, 15);
                drawer.DrawSprite(position, 3, new Rectangle2I(8, 8, 4, 4), Argb32Color.White);
                // Counting hits per pixel catches both gaps and overlaps if the drawer splits the
                // sprite into several quads.
                var pixels = new int[20, 20];
                for (var s = 0; s < sprites.Count; s++)
                {
                    var target = TestDevice.Target(sprites, s);
                    var source = TestDevice.Source(sprites, s, texture);
                    target.Scan(p =>
                    {
                        // Each pixel shows the texel that lies under it at scale 3.
                        var shown = new Vector2I(
                            source.X1 + (p.X - target.X1) * source.SizeX / target.SizeX,
                            source.Y1 + (p.Y - target.Y1) * source.SizeY / target.SizeY);
                        // Integer division picks the texel. For example, p = (2, 15) gives (3, 0)
                        // / 3 = (1, 0), so texel (9, 8).
                        Assert.Equal(new Vector2I(8, 8) + (p - position) / 3, shown);
                        pixels[p.X, p.Y]++;
                    });
                }
                // The 12-pixel span from x = -1 ends before x = 11, and y runs from 15 to the clip
                // edge; each of these pixels is covered exactly once and no other pixel is
                // covered.
                new Rectangle2I(20, 20).Scan(p => Assert.Equal(p.X < 11 && p.Y >= 15 ? 1 : 0, pixels[p.X, p.Y]));
            }
        }

        /// <summary>
        /// Positions are compared to 4 decimal places and UVs to 6, since both are floats. Z is
        /// always 0.
        /// </summary>
        private static unsafe void AssertVertex(SpriteBuffer sprites, int index, float x, float y, float u, float v, Argb32Color color)
        {
            var vertex = ((SpriteVertex*)sprites.VertexBufferPointer)[index];
            Assert.Equal(x, vertex.X, 4);
            Assert.Equal(y, vertex.Y, 4);
            Assert.Equal(0f, vertex.Z);
            Assert.Equal(u, vertex.TextureU, 6);
            Assert.Equal(v, vertex.TextureV, 6);
            Assert.Equal(color.Argb, vertex.Color);
        }

        /// <summary>
        /// For SetTexture and DrawSegments the parameter indexes CommandParameters; for any other
        /// operation it is taken as the blend mode itself. Textures are named by their width.
        /// </summary>
        private static string[] Describe(SpriteBuffer sprites)
        {
            return sprites.Commands.Select(c =>
            {
                switch (c.Operation)
                {
                    case SpriteBufferCommandOperation.SetTexture:
                        var texture = sprites.CommandParameters.GetTexture(c.Parameter);
                        return "SetTexture " + (texture == null ? "none" : texture.Size.X.ToString());
                    case SpriteBufferCommandOperation.DrawSegments:
                        var segment = sprites.CommandParameters.GetSegment(c.Parameter);
                        return "DrawSegments " + segment.StartIndex + "+" + segment.Count;
                    default:
                        return c.Operation + " " + (BlendMode)c.Parameter;
                }
            }).ToArray();
        }
    }
}
