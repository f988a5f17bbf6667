/*
 * StackLayout, Panel and DockLayout are checked by the bounds they give their children after each
 * change. Add attaches a child before setting its stack style. The layouts place children as soon
 * as a size, style, visibility or alignment changes, except while layout is suspended.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.UI.Widgets;
using Xunit;
using static Torrevan.Tests.WidgetRenderingTests;

namespace Torrevan.Tests
{
    public class WidgetLayoutTests
    {
        // Fixed children keep their height, a flexible one takes the rest; a panel's padding offsets its children.
        [Fact]
        public void StackAndPanelPlaceTheirChildren()
        {
            var stack = new StackLayout { Size = V(160, 120), Orientation = StackLayoutOrientation.Vertical };
            var top = Add(stack, new Widget { Size = V(0, 4) }, StackLayoutWidgetStyle.SizeFixed);
            var middle = Add(stack, new Widget(), StackLayoutWidgetStyle.Flexible);
            var bottom = Add(stack, new Widget { Size = V(0, 10) }, StackLayoutWidgetStyle.SizeFixed);
            // In a height of 120, the fixed 4 and 10 leave 106 for the flexible child, which
            // starts at 4, so the last child starts at 110; each child takes the full width of
            // 160.
            Assert.Equal(new[] { R(0, 0, 160, 4), R(0, 4, 160, 106), R(0, 110, 160, 10) }, new[] { top.Bounds, middle.Bounds, bottom.Bounds });
            var panel = new Panel { Location = V(10, 20), ContentPadding = V(3, 4) };
            var child = new Widget { Bounds = R(5, 5, 30, 40) };
            panel.Children.Add(child);
            // The panel location (10, 20) plus the padding (3, 4) plus the child location (5, 5)
            // gives (18, 29), and the content size is the child's far corner, (5 + 30, 5 + 40).
            Assert.Equal(V(18, 29), child.LocationOnScreen);
            Assert.Equal(V(35, 45), panel.ContentSize);
        }

        // Only visible SizeFixed or Flexible children take part, flexible ones share the rest; too little room: no change.
        [Fact]
        public void StackLayoutPlacesOnlyStyledVisibleChildren()
        {
            var stack = new StackLayout { Size = V(100, 20) };
            var a = Add(stack, new Widget { Size = V(30, 5) }, StackLayoutWidgetStyle.SizeFixed);
            var b = Add(stack, new Widget(), StackLayoutWidgetStyle.Flexible);
            var unstyled = new Widget { Bounds = R(1, 2, 3, 4) };
            stack.Children.Add(unstyled);
            var hidden = Add(stack, new Widget { Size = V(20, 5), Visible = false }, StackLayoutWidgetStyle.SizeFixed);
            var c = Add(stack, new Widget(), StackLayoutWidgetStyle.Flexible);
            var d = Add(stack, new Widget { Size = V(10, 5) }, StackLayoutWidgetStyle.SizeFixed);
            // The children are laid out across because no orientation is set. The fixed 30 and 10
            // leave 60, which b and c share at 30 each, and every placed child takes the height of
            // 20. The unstyled and hidden children keep their own bounds.
            Assert.Equal(new[] { R(0, 0, 30, 20), R(30, 0, 30, 20), R(60, 0, 30, 20), R(90, 0, 10, 20), R(1, 2, 3, 4), R(0, 0, 20, 5) },
                new[] { a.Bounds, b.Bounds, c.Bounds, d.Bounds, unstyled.Bounds, hidden.Bounds });
            hidden.Visible = true;
            // The fixed children now take 60, leaving 40 for the two flexible ones, so each gets
            // 20 and the children after them move along.
            Assert.Equal(new[] { R(30, 0, 20, 20), R(50, 0, 20, 20), R(70, 0, 20, 20) }, new[] { b.Bounds, hidden.Bounds, c.Bounds });
            stack.Size = V(50, 20);
            // At 50 wide, the fixed children alone need 60, so nothing moves.
            Assert.Equal(R(70, 0, 20, 20), c.Bounds);
            Assert.Throws<ArgumentNullException>(() => stack.SetWidgetStyle(null, StackLayoutWidgetStyle.Flexible));
            Assert.Throws<InvalidOperationException>(() => new Widget().Children.Add(a));
            Assert.Throws<ArgumentOutOfRangeException>(() => a.Size = V(-1, 0));
        }

        // Centred by default once the outermost ResumeLayout comes, then each alignment and size; a child wider than the
        // layout stays at x 0 (Bounds clamps locations).
        [Fact]
        public void DockLayoutAlignsItsChildrenAtEachAlignment()
        {
            var dock = new DockLayout { Size = V(80, 60) };
            var small = new Widget { Size = V(20, 10) };
            var wide = new Widget { Size = V(100, 10) };
            dock.SuspendLayout();
            dock.SuspendLayout(() => dock.Children.Add(small));
            Assert.Equal(Vector2I.Zero, small.Location);
            dock.ResumeLayout();
            // Only the outer ResumeLayout places the child: (80 - 20) / 2 = 30 and (60 - 10) / 2 =
            // 25.
            Assert.Equal(V(30, 25), small.Location);
            dock.Children.Add(wide);
            foreach (var (alignment, x, y) in new[]
            {
                (DockLayoutAlignment.TopLeft, 0, 0), (DockLayoutAlignment.TopCenter, 30, 0), (DockLayoutAlignment.TopRight, 60, 0),
                (DockLayoutAlignment.MiddleLeft, 0, 25), (DockLayoutAlignment.MiddleRight, 60, 25), (DockLayoutAlignment.BottomLeft, 0, 50),
                (DockLayoutAlignment.BottomCenter, 30, 50), (DockLayoutAlignment.BottomRight, 60, 50),
            })
            {
                dock.Alignment = alignment;
                Assert.Equal(new[] { V(x, y), V(0, y) }, new[] { small.Location, wide.Location });
            }

            dock.Size = V(100, 80);
            // The last alignment, BottomRight, still holds: 100 - 20 = 80 and 80 - 10 = 70.
            Assert.Equal(V(80, 70), small.Location);
        }

        private static Widget Add(StackLayout stack, Widget child, StackLayoutWidgetStyle style)
        {
            stack.Children.Add(child);
            stack.SetWidgetStyle(child, style);
            return child;
        }
    }
}
