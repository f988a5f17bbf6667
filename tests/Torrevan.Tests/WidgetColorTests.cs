/*
 * Colours and invalidation both run through the RenderingContext set as the root's
 * CustomRenderingContext. An unset colour is looked up by name in the context's theme or found on
 * an ancestor that set it, so theme changes show until a value is set. Invalidate raises Paint and
 * widens InvalidBounds, HasPaint tests rectangles against those bounds, and Clear empties them.
 */
using PeltaRia.UI.Widgets;
using Xunit;
using static PeltaRia.Media.Argb32Color;
using static Torrevan.Tests.WidgetRenderingTests;

namespace Torrevan.Tests
{
    public class WidgetColorTests
    {
        // Once a context comes, a colour comes from the theme by name until set, or from a parent; Invalidate marks
        // the bounds that HasPaint answers for.
        [Fact]
        public void ColoursComeThroughThemeAndParentsAndInvalidateMarksBounds()
        {
            var root = new Widget { Size = V(160, 120) };
            var panel = new Panel { Bounds = R(10, 10, 20, 20) };
            root.Children.Add(panel);
            var context = new RenderingContext();
            root.CustomRenderingContext = context;
            Assert.Equal(White, panel.BackgroundColor);
            context.Colors.ColorTheme.SetColor("Window", Red);
            Assert.Equal(Red, panel.BackgroundColor);
            panel.BackgroundColor = Lime;
            var label = new Label();
            panel.Children.Add(label);
            label.ForegroundColor = Black;
            var block = new TextBlock();
            label.Children.Add(block);
            // The block's colours come from its nearest ancestors that set them: Black from the
            // label's foreground, and Lime from the panel's background because the label sets no
            // background.
            Assert.Equal(new[] { Lime, Black, Lime }, new[] { panel.BackgroundColor, context.Colors.FindColor(block, "Foreground"), context.Colors.FindColor(block, "Background") });

            var paints = 0;
            context.Paint += delegate { paints++; };
            context.Clear();
            Assert.False(context.HasPaint(root.Bounds));
            panel.Invalidate();
            Assert.Equal(1, paints);
            Assert.Equal(R(10, 10, 20, 20), context.InvalidBounds);
            Assert.True(context.HasPaint(R(0, 0, 11, 11)));
            // A rectangle starting at x 30, where the panel's right edge lies, only touches the
            // panel, while (0, 0, 11, 11) shares the pixel at (10, 10).
            Assert.False(context.HasPaint(R(30, 0, 10, 40)));
        }

        // One Paint per change (a move, a hover swap), none for nothing; bounds add up; a hidden widget or empty rectangle
        // adds nothing; without saved bounds, or with ForceUpdate, everything needs painting.
        [Fact]
        public void PaintIsBatchedAndInvalidBoundsAddUp()
        {
            var context = new RenderingContext();
            var root = new Widget { Size = V(160, 120), CustomRenderingContext = context };
            var a = new Widget { Bounds = R(10, 10, 20, 20), Clickable = true };
            var b = new Widget { Bounds = R(50, 10, 20, 20), Clickable = true };
            root.Children.Add(a);
            root.Children.Add(b);
            var paints = 0;
            context.Paint += delegate { paints++; };
            context.Clear();
            context.SuspendPaint();
            context.ResumePaint();
            context.Invalidate(R(0, 0, 0, 0));
            Assert.False(context.NeedsUpdate);
            a.Location = V(10, 50);
            // A move marks the old and new places together: (10, 10) and (10, 50), each 20 square,
            // span (10, 10, 20, 60).
            Assert.Equal(R(10, 10, 20, 60), context.InvalidBounds);
            root.PerformMouseMove(V(15, 55));
            context.Clear();
            root.PerformMouseMove(V(55, 15));
            // The move and entering a make two Paints, and the hover swap from a to b makes only
            // one more, with its bounds spanning both widgets.
            Assert.Equal(3, paints);
            Assert.Equal(R(10, 10, 60, 60), context.InvalidBounds);

            context.Clear();
            b.Visible = false;
            b.Invalidate();
            Assert.Equal(4, paints);
            // Hiding b invalidates where it was, and the Invalidate on the hidden widget adds no
            // Paint and no bounds.
            Assert.Equal(R(50, 10, 20, 20), context.InvalidBounds);
            context.SaveInvalidBounds = false;
            Assert.True(context.HasPaint(R(100, 100, 1, 1)));
            context.Clear();
            context.ForceUpdate = true;
            Assert.True(context.HasPaint(R(100, 100, 1, 1)));
        }
    }
}
