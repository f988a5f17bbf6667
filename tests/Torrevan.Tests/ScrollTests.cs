using System;
using PeltaRia.Geometry;
using PeltaRia.UI.Widgets;
using Xunit;
using static PeltaRia.UI.Windows.MouseButton;
using static Torrevan.Tests.WidgetRenderingTests;

namespace Torrevan.Tests
{
    public class ScrollTests
    {
        // The thumb is 80/300 of the track; 25 down scrolls 25/80*300; past the end, even off the root, it stops.
        [Fact]
        public void DraggingTheThumbScrollsTheClient()
        {
            var panel = Build(out var root, out var content);
            var thumb = panel.VScrollBar.Children[0];
            Assert.Equal(R(95, 10, 15, 21), thumb.BoundsOnScreen);
            root.PerformMouseDown(V(100, 15), Primary);
            root.PerformMouseMove(V(100, 40));
            Assert.Equal(V(0, 94), panel.Client.ScrollPosition);
            Assert.Equal(V(10, -84), content.LocationOnScreen);
            root.PerformMouseMove(V(100, 200));
            root.PerformMouseUp(V(100, 200), Primary);
            Assert.Equal(V(0, 220), panel.Client.ScrollPosition);
            Assert.Equal(V(0, 59), thumb.Location);
            Assert.False(thumb.MouseDragging);
        }

        // A press on the track scrolls there and follows; a wheel notch scrolls a tenth of a page over the client, a page
        // over the bar; the middle button drags the content until released; each stops at the ends and can be turned off.
        [Fact]
        public void TrackWheelAndDragScrollStayWithinRange()
        {
            var panel = Build(out var root, out _);
            root.PerformMouseDown(V(100, 50), Primary);
            Assert.Equal(150, panel.VScrollBar.ScrollPosition);
            root.PerformMouseMove(V(100, 30));
            root.PerformMouseUp(V(100, 30), Primary);
            Assert.Equal(75, panel.VScrollBar.ScrollPosition);
            root.PerformMouseWheel(V(50, 50), 7);
            Assert.Equal(19, panel.VScrollBar.ScrollPosition);
            root.PerformMouseWheel(V(100, 60), -1);
            Assert.Equal(99, panel.VScrollBar.ScrollPosition);
            root.PerformMouseWheel(V(50, 50), 100);
            Assert.Equal(Vector2I.Zero, panel.Client.ScrollPosition);

            root.PerformMouseDown(V(50, 80), Tertiary);
            root.PerformMouseMove(V(50, 20));
            Assert.Equal(V(0, 60), panel.Client.ScrollPosition);
            root.PerformMouseMove(V(60, 15));
            root.PerformMouseUp(V(60, 15), Tertiary);
            root.PerformMouseMove(V(60, 85));
            Assert.Equal(V(0, 65), panel.Client.ScrollPosition);

            panel.UseWheelScroll = panel.UseDragScroll = false;
            root.PerformMouseWheel(V(50, 50), -1);
            root.PerformMouseDown(V(50, 80), Tertiary);
            root.PerformMouseMove(V(50, 20));
            Assert.Equal(65, panel.VScrollBar.ScrollPosition);
        }

        // A bar shows on overflow, and its room can bring in the other; both clamp the client. Shrunk content hides them.
        [Fact]
        public void BarsShowWhereTheContentOverflows()
        {
            var panel = Build(out _, out var content);
            content.Size = V(90, 90);
            Assert.True(panel.HScrollBar.Visible && panel.VScrollBar.Visible);
            Assert.Equal(new[] { R(0, 65, 85, 15), R(85, 0, 15, 65), R(0, 0, 85, 65) }, new[] { panel.HScrollBar.Bounds, panel.VScrollBar.Bounds, panel.Client.Bounds });
            panel.Client.ScrollPosition = V(100, 100);
            Assert.Equal(V(5, 25), panel.Client.ScrollPosition);
            Assert.Equal(V(5, 25), V(panel.HScrollBar.ScrollPosition, panel.VScrollBar.ScrollPosition));

            content.Size = V(50, 50);
            Assert.False(panel.HScrollBar.Visible || panel.VScrollBar.Visible);
            Assert.Equal(Vector2I.Zero, panel.Client.ScrollPosition);
            Assert.Equal(V(100, 80), panel.Client.Size);
            Assert.Throws<InvalidOperationException>(() => panel.Children.Add(new Widget()));
        }

        // A 100x80 panel at (10, 10) in a 160x120 root, with 60x300 content: only the vertical bar shows.
        private static ScrollablePanel Build(out Widget root, out Widget content)
        {
            root = new Widget { Size = V(160, 120) };
            var panel = new ScrollablePanel { Bounds = R(10, 10, 100, 80) };
            root.Children.Add(panel);
            panel.Client.Children.Add(content = new Widget { Size = V(60, 300) });
            return panel;
        }
    }
}
