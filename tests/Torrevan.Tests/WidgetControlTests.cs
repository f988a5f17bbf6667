/*
 * A WidgetControl with a RootWidget passes the Windows Forms mouse input it receives to the widget
 * tree, while still raising its own control events. Input is simulated by calling the protected
 * OnXxx handlers in the order a user would cause them: hover, press, release, wheel, a key, then a
 * move away.
 */
using System.Reflection;
using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.UI.Widgets;
using PeltaRia.UI.Widgets.ToyboxGraphics;
using Xunit;

namespace Torrevan.Tests
{
    public class WidgetControlTests
    {
        // Raises the control's input as Windows Forms does, through its protected OnXxx.
        static void Raise(Control control, string method, object e)
        {
            // The lookup finds Control's own declaration, but Invoke dispatches virtually, so
            // WidgetControl's override runs.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new[] { e });
        }

        static MouseEventArgs Mouse(MouseButtons button, int x, int y, int delta = 0)
        {
            return new MouseEventArgs(button, 0, x, y, delta);
        }

        // The control's mouse input reaches the root widget (hover, capture, click, wheel), and the control's own
        // events, which MainForm drags the window and reads the keys with, still fire.
        [Fact]
        public void MouseInputReachesTheRootWidget()
        {
            var root = new Widget { Size = new Vector2I(160, 120) };
            var button = new Widget { Location = new Vector2I(10, 10), Size = new Vector2I(20, 20), Clickable = true, ClickableWithWheel = true };
            root.Children.Add(button);
            int clicks = 0, notches = 0, ownEvents = 0;
            button.Click += (sender, e) => clicks++;
            button.MouseWheel += (sender, e) => notches += e.WheelNotches;

            using (var control = new WidgetControl { RootWidget = root })
            {
                control.MouseMove += (sender, e) => ownEvents++;
                control.MouseDown += (sender, e) => ownEvents++;
                control.MouseUp += (sender, e) => ownEvents++;
                control.MouseWheel += (sender, e) => ownEvents++;
                control.KeyDown += (sender, e) => ownEvents++;

                Raise(control, "OnMouseMove", Mouse(MouseButtons.None, 15, 15));
                Assert.Same(button, root.MouseHoveredWidget);
                Raise(control, "OnMouseDown", Mouse(MouseButtons.Left, 15, 15));
                Assert.Same(button, root.MouseCapturedWidget);
                Raise(control, "OnMouseUp", Mouse(MouseButtons.Left, 15, 15));
                Assert.Null(root.MouseCapturedWidget);
                Assert.Equal(1, clicks);
                // At 120 per notch, a delta of -240 arrives as -2 notches.
                Raise(control, "OnMouseWheel", Mouse(MouseButtons.None, 15, 15, -240));
                Assert.Equal(-2, notches);
                Raise(control, "OnKeyDown", new KeyEventArgs(Keys.Space));
                Raise(control, "OnMouseMove", Mouse(MouseButtons.None, 100, 100));
                // Moving to a point the root covers but no child covers clears the hover.
                Assert.Null(root.MouseHoveredWidget);
                // Two moves, a press, a release, a wheel and a key make six events, and each one
                // still reached the control's own handler.
                Assert.Equal(6, ownEvents);
            }
        }
    }
}
