/*
 * A widget tree under Root is drawn by a WidgetRenderer into a SpriteBuffer, and each sprite is
 * compared as a "bounds colour" string built by Describe. Renderer attaches one renderer per drawn
 * widget kind plus any extras, and the sprites land in the buffer set as the context's
 * RenderTarget in tree order. V, R, Root, Renderer, Describe and S are internal, so the other
 * widget test classes reuse them through using static.
 */
using System;
using System.Linq;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Graphics.Gadgets;
using PeltaRia.UI.Text.ToyboxGraphics;
using PeltaRia.UI.Widgets;
using PeltaRia.UI.Widgets.ToyboxGraphics;
using Xunit;
using static PeltaRia.Media.Argb32Color;

namespace Torrevan.Tests
{
    public class WidgetRenderingTests
    {
        // Each kind in tree order: panel; scrollable panel, client, bar, inset thumb; label, text; capped indicator.
        [Fact]
        public void EachWidgetKindIsDrawnIntoTheSpriteBuffer()
        {
            using (var d = new TestDevice())
            using (var font = WidgetTextTests.MenuFont())
            using (var sprites = new SpriteBuffer())
            {
                var root = Root(sprites);
                root.Children.Add(new Panel { Bounds = R(0, 0, 40, 30) });
                var scrollable = new ScrollablePanel { Bounds = R(40, 0, 60, 50) };
                root.Children.Add(scrollable);
                scrollable.Client.Children.Add(new Widget { Size = V(30, 100) });
                var label = new Label { Location = V(0, 60), FontTool = new GlyphFontTool { Font = font } };
                root.Children.Add(label);
                label.Text = "Hi";
                label.BackgroundColor = Red;
                label.ForegroundColor = Black;
                // A value of 5 above a maximum of 3 draws three cells. The 15-wide bar gives each
                // cell a 5-pixel slot with a 1-pixel inset, so the cells are 3 by 2 at x 1, 6 and
                // 11.
                root.Children.Add(new IndicatorBar { Bounds = R(0, 100, 15, 4), MaximumValue = 3, Value = 5 });
                var resources = new TextBlockResourceBuffer { TextureBuffer = new TextureBuffer(d.Device, V(64, 64)) };
                var renderer = Renderer(new TextBlockRenderer { Resources = resources });
                renderer.Update();
                renderer.Draw(root);
                // The scroll bar takes 15 pixels at the right of the 60-wide panel, leaving the
                // client 45 wide, and its thumb sits 1 pixel inside the bar.
                Assert.Equal(new[]
                {
                    S(0, 0, 40, 30, White), S(40, 0, 60, 50, Gray), S(40, 0, 45, 50, White), S(85, 0, 15, 50, Gray), S(86, 1, 13, 23, FromRgb(211, 211, 211)),
                    S(label.BoundsOnScreen, Red), S(label.Children[0].BoundsOnScreen, Black),
                    S(0, 100, 15, 4, Black), S(1, 101, 3, 2, Shade(0)), S(6, 101, 3, 2, Shade(1)), S(11, 101, 3, 2, Shade(2)),
                }, Describe(sprites));
            }
        }

        // Clipped to the parents: a panel sticking out is cut, scrolled content moves and is cut, a hovered thumb is
        // active. Not drawn: hidden or clipped-away trees, no maximum, all once cleared, no context. A type without a
        // renderer (a Panel subclass; Panel once detached) is skipped, its children are not.
        [Fact]
        public void RenderersClipToTheTreeAndDrawOnlyWhatNeedsPainting()
        {
            using (var sprites = new SpriteBuffer())
            {
                var root = Root(sprites);
                var outer = new Panel { Bounds = R(0, 0, 40, 30) };
                outer.Children.Add(new Panel { Bounds = R(30, 20, 20, 20) });
                var scrollable = new ScrollablePanel { Bounds = R(50, 0, 60, 50) };
                var content = new Panel { Bounds = R(0, 40, 30, 30) };
                var hidden = new Panel { Size = V(10, 10), Visible = false };
                hidden.Children.Add(new Panel { Size = V(5, 5) });
                var sub = new SubPanel { Bounds = R(120, 0, 10, 10) };
                sub.Children.Add(new Panel { Size = V(5, 5) });
                // The panel at x 170 lies beyond the root's width of 160 and the indicator has no
                // maximum, so neither one draws. SubPanel matches no renderer, but its child Panel
                // does.
                foreach (var each in new Widget[] { outer, scrollable, hidden, new Panel { Bounds = R(170, 0, 10, 10) }, new IndicatorBar { Bounds = R(0, 60, 9, 4), Value = 3 }, sub })
                {
                    root.Children.Add(each);
                }

                scrollable.Client.Children.Add(content);
                content.BackgroundColor = Red;
                scrollable.Client.ScrollPosition = V(0, 20);
                root.PerformMouseMove(V(100, 30));
                var renderer = Renderer();
                renderer.Draw(root);
                // The nested panel is cut to the outer panel's 40 by 30. The content at y 40,
                // scrolled up by 20, lands at screen y 20, and the hovered thumb uses its active
                // colour.
                Assert.Equal(new[]
                {
                    S(0, 0, 40, 30, White), S(30, 20, 10, 10, White), S(50, 0, 60, 50, Gray), S(50, 0, 45, 50, White),
                    S(50, 20, 30, 30, Red), S(95, 0, 15, 50, Gray), S(96, 15, 13, 34, FromRgb(255, 165, 0)), S(120, 0, 5, 5, White),
                }, Describe(sprites));

                root.RenderingContext.Clear();
                renderer.Draw(root);
                root.RenderingContext.InvalidateWithoutPaint();
                renderer.DetachRenderer(new PanelRenderer());
                renderer.Draw(outer);
                Renderer().Draw(new Panel { Size = V(5, 5) });
                // Nothing was added after the first Draw: after Clear nothing needs painting, and
                // with PanelRenderer detached the outer tree makes nothing. A widget with no
                // rendering context also draws nothing.
                Assert.Equal(8, sprites.Count);
                Assert.Throws<ArgumentNullException>(() => renderer.Draw(null));
            }
        }

        internal static Vector2I V(int x, int y) => new Vector2I(x, y);

        internal static Rectangle2I R(int x, int y, int sizeX, int sizeY) => new Rectangle2I(x, y, sizeX, sizeY);

        internal static Widget Root(SpriteBuffer sprites) =>
            new Widget { Size = V(160, 120), CustomRenderingContext = new ToyboxGraphicsRenderingContext { RenderTarget = sprites } };

        internal static WidgetRenderer Renderer(params IWidgetRenderer[] more)
        {
            var renderer = new WidgetRenderer();
            // TextBlock has no renderer among these; tests that draw text pass a TextBlockRenderer
            // with its resources as an extra.
            foreach (var each in new IWidgetRenderer[] { new PanelRenderer(), new ScrollablePanelRenderer(), new ScrollBarRenderer(), new ScrollThumbRenderer(), new LabelRenderer(), new IndicatorBarRenderer() }.Concat(more))
            {
                renderer.AttachRenderer(each);
            }

            return renderer;
        }

        // Each sprite as "x, y, width, height colour", from its first and last vertex.
        internal static unsafe string[] Describe(SpriteBuffer sprites)
        {
            var result = new string[sprites.Count];
            for (var i = 0; i < result.Length; i++)
            {
                // Each sprite takes four vertices, so sprite i's colour is read from vertex i * 4.
                result[i] = S(TestDevice.Target(sprites, i), new Argb32Color(((SpriteVertex*)sprites.VertexBufferPointer)[i * 4].Color));
            }

            return result;
        }

        /// <summary>
        /// The colour is written as eight hex digits of its ARGB value.
        /// </summary>
        internal static string S(Rectangle2I bounds, Argb32Color color) => bounds + " " + color.Argb.ToString("X8");

        private static string S(int x, int y, int sizeX, int sizeY, Argb32Color color) => S(R(x, y, sizeX, sizeY), color);

        /// <summary>
        /// Cell n of 3 takes the Lime-to-Red gradient colour at n / 3.
        /// </summary>
        private static Argb32Color Shade(int cell) => LinearGradient.GetColor(Lime, Red, cell / 3.0);

        /// <summary>
        /// Adds nothing to Panel, so it differs only in its runtime type, for which no attached
        /// renderer draws anything.
        /// </summary>
        private class SubPanel : Panel
        {
        }
    }
}
