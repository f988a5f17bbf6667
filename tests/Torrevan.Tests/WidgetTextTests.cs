/*
 * Text is laid out as TextBlock children and drawn from images cached in a
 * TextBlockResourceBuffer. A Label splits its text through a font tool into blocks and sizes
 * itself around them. TextBlockManager, with a TextLineBuilder, places blocks by words, spaces,
 * tabs, line breaks and a width. The resource buffer renders each block into a TextureBuffer
 * image, shares it between equal blocks and lets unused images expire. FixedFont gives fixed
 * widths so the layout can be traced by hand, and CachedFontTool is checked for measuring each
 * character only once per font.
 */
using System;
using System.Linq;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Graphics.Gadgets;
using PeltaRia.Toybox.Graphics.Text;
using PeltaRia.UI.Text;
using PeltaRia.UI.Text.ToyboxGraphics;
using PeltaRia.UI.Widgets;
using PeltaRia.UI.Widgets.ToyboxGraphics;
using Xunit;
using static PeltaRia.Media.Argb32Color;
using static Torrevan.Tests.WidgetRenderingTests;

namespace Torrevan.Tests
{
    public class WidgetTextTests
    {
        // A block per word, as wide as its glyphs, a space apart; each drawn from its image in the theme's window text
        // colour (black), glyphs white in alpha.
        [Fact]
        public unsafe void LabelLaysOutWordsAndTheirImagesAreDrawn()
        {
            using (var d = new TestDevice())
            using (var font = MenuFont())
            using (var sprites = new SpriteBuffer())
            {
                var tool = new GlyphFontTool { Font = font };
                // Widths come from the same tool the label lays out with, so the expected values
                // follow the font in use.
                int Width(string text) => text.Sum(c => tool.MeasureWidth(c));
                var root = Root(sprites);
                var label = new Label { Location = V(5, 6) };
                root.Children.Add(label);
                label.FontTool = tool;
                label.Text = "Hello world";
                var blocks = label.Children.Cast<TextBlock>().ToArray();
                Assert.Equal(new[] { "Hello", "world" }, blocks.Select(b => b.Text));
                // The second block starts after "Hello ", so the space's width counts even though
                // the space makes no block.
                Assert.Equal(new[] { R(0, 0, Width("Hello"), font.Height), R(Width("Hello "), 0, Width("world"), font.Height) }, blocks.Select(b => b.Bounds));
                Assert.Equal(V(Width("Hello world"), font.Height), label.Size);

                var resources = new TextBlockResourceBuffer { TextureBuffer = new TextureBuffer(d.Device, V(128, 64)) };
                var renderer = new WidgetRenderer();
                renderer.AttachRenderer(new TextBlockRenderer { Resources = resources });
                renderer.Draw(root);
                Assert.Equal(blocks.Select(b => S(b.BoundsOnScreen, Black)), Describe(sprites));
                var segment = resources.RenderElement(blocks[0]).Segments.Single();
                var at = segment.Regions.Single().TextureOffset;
                // The U of the first vertex is the image's texture x divided by the 128-wide
                // texture.
                Assert.Equal(at.X / 128f, ((SpriteVertex*)sprites.VertexBufferPointer)->TextureU);
                var glyph = tool.GetGlyphWithBitmap('H');
                var ink = Array.IndexOf(glyph.Bitmap, (byte)255);
                // The first fully inked byte of the H bitmap sits at column ink % width and row
                // ink / width of its black box. It is found in the texture at the image offset
                // plus the black box location.
                var data = segment.Texture.Lock(new Rectangle2I(at + glyph.BlackBox.Location + V(ink % glyph.BlackBox.SizeX, ink / glyph.BlackBox.SizeX), V(1, 1)));
                // -1 is 0xFFFFFFFF, which is opaque white.
                Assert.Equal(-1, *(int*)data.Bits);
                segment.Texture.Unlock();
            }
        }

        // Words and symbol runs are blocks; spaces and tabs (to stops of 4 spaces) advance; each line break goes down. A word
        // crossing the width moves down whole; a too long word, or any without wrap, is cut; one character always stays.
        [Fact]
        public void BlocksFollowWordsLinesAndTheWidth()
        {
            Assert.Equal(
                new[] { "ab@0, 0, 20, 12", ",.@20, 0, 20, 12", "c@50, 0, 10, 12", "d@90, 0, 10, 12", "ef@40, 12, 20, 12", "g@80, 12, 10, 12", "h@0, 36, 10, 12" },
                Blocks("ab,. c\u3000 d\n\tef\tg\n\nh", 1000));
            // The word two is 50 wide because of w, so it would end at 90, past 60, and it moves
            // down whole.
            Assert.Equal(new[] { "one@0, 0, 30, 12", "two@0, 12, 50, 12" }, Blocks("one two", 60));
            Assert.Equal(new[] { "abcdef@0, 0, 60, 12", "gh@0, 12, 20, 12" }, Blocks("abcdefgh", 60));
            // Without wrap, t still fits from 40 to 50, and the rest of the word, wo, continues on
            // the next line.
            Assert.Equal(new[] { "one@0, 0, 30, 12", "t@40, 0, 10, 12", "wo@0, 12, 40, 12" }, Blocks("one two", 50, false));
            Assert.Equal(new[] { "abc@0, 0, 30, 12" }, Blocks("abc", 5));
            var manager = new TextBlockManager { TextLineBuilder = new TextLineBuilder() };
            // With no FontTool on its builder, the manager makes no blocks.
            Assert.Empty(manager.CreateBlocks("a", 10));
            Assert.Throws<ArgumentNullException>(() => manager.CreateBlocks(null, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => manager.CreateBlocks("a", 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new TextLineBuilder().TabStopSpace = 0);
        }

        // A word exactly as wide as the line moves down whole; a tab after text that crosses a stop ends at the next stop.
        [Fact]
        public void WordAsWideAsTheLineAndTabsPastAStop()
        {
            // The word bbbbb would run from 40 to 90, but on its own line it fills the 50 exactly
            // and still fits.
            Assert.Equal(new[] { "aaa@0, 0, 30, 12", "bbbbb@0, 12, 50, 12" }, Blocks("aaa bbbbb", 50));
            // The word ww ends at 60, past the stop at 40, so the tab runs to 80.
            Assert.Equal(new[] { "ww@0, 0, 60, 12", "x@80, 0, 10, 12" }, Blocks("ww\tx", 1000));
        }

        // CachedFontTool measures once per font and passes the change on; a new font lays its label out again.
        [Fact]
        public void FontChangesDropCachedWidthsAndRelayLabels()
        {
            var inner = new FixedFont();
            var cached = new CachedFontTool(inner);
            var changes = 0;
            cached.FontChanged += delegate { changes++; };
            Assert.Equal(40, "abab".Sum(c => cached.MeasureWidth(c)));
            inner.Change();
            cached.MeasureWidth('a');
            // The four measures of "abab" call the inner font only twice. After Change the cache
            // is dropped, so 'a' is measured a third time, and the change is passed on once.
            Assert.Equal(new[] { 3, 1 }, new[] { inner.Measured, changes });
            using (var font = MenuFont())
            using (var big = new Font(font.FaceName, font.SizeInPoints * 2))
            {
                var tool = new GlyphFontTool { Font = font };
                var label = new Label { FontTool = tool, Text = "a b" };
                tool.Font = big;
                Assert.Equal(V("a b".Sum(c => tool.MeasureWidth(c)), big.Height), label.Size);
            }

            Assert.Throws<ArgumentNullException>(() => new Label().Text = null);
        }

        // Same text, face and size share an image; one undrawn for an Update goes; a full buffer drops all, made anew.
        [Fact]
        public void ImagesAreSharedExpiredAndMadeAnewAfterTheBufferFills()
        {
            using (var d = new TestDevice())
            using (var font = MenuFont())
            using (var same = new Font(font.FaceName, font.SizeInPoints))
            {
                TextBlock Block(string text, Font f = null) => new TextBlock { Text = text, FontTool = new GlyphFontTool { Font = f ?? font }, Size = V(40, 16) };
                // With expiry at zero seconds, an image not asked for since the previous Update
                // goes at the next one.
                var resources = new TextBlockResourceBuffer { TextureBuffer = new TextureBuffer(d.Device, V(64, 32)), ResourceExpirationSeconds = 0 };
                var a = resources.RenderElement(Block("a"));
                Assert.Same(a, resources.RenderElement(Block("a", same)));
                var b = resources.RenderElement(Block("b"));
                resources.Update();
                resources.RenderElement(Block("b"));
                resources.Update();
                Assert.False(a.IsAlive);
                Assert.True(b.IsAlive);

                var c = resources.RenderElement(Block("c"));
                var e = resources.RenderElement(Block("e"));
                // Adding e finds the buffer full, which drops every image, b and c included;
                // asking for b again makes a new live image.
                Assert.False(b.IsAlive || c.IsAlive);
                Assert.True(e.IsAlive && resources.RenderElement(Block("b")).IsAlive);
                // A block without a FontTool gets no image.
                Assert.Null(resources.RenderElement(new TextBlock { Text = "x", Size = V(8, 8) }));
                Assert.Throws<ArgumentNullException>(() => resources.RenderElement(null));
                resources.Dispose();
                Assert.Throws<ObjectDisposedException>(() => resources.RenderElement(Block("a")));
            }
        }

        internal static Font MenuFont() => new Font(System.Drawing.SystemFonts.MenuFont.Name, System.Drawing.SystemFonts.MenuFont.SizeInPoints);

        // "text@bounds" of each block; every character 10 wide but 'w' 30 and the full-width space 20; lines 12 high.
        private static string[] Blocks(string text, int width, bool wordWrap = true) =>
            new TextBlockManager { TextLineBuilder = new TextLineBuilder { FontTool = new FixedFont(), WordWrap = wordWrap } }
                .CreateBlocks(text, width).Select(b => b.Text + "@" + b.Bounds).ToArray();

        private sealed class FixedFont : IFontTool
        {
            /// <summary>
            /// Counts MeasureWidth calls, so the test can see which calls CachedFontTool answered
            /// from its cache.
            /// </summary>
            public int Measured;

            public event EventHandler FontChanged;

            public int LineHeight => 12;

            public int MeasureWidth(char code)
            {
                this.Measured++;
                return code == 'w' ? 30 : code == '\u3000' ? 20 : 10;
            }

            public void Change() => this.FontChanged(this, EventArgs.Empty);
        }
    }
}
